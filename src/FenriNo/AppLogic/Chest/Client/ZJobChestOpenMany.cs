/*
 * Opens a list of chests one after another, running a ZJobChestOpen for each type and waiting for
 * it to finish before the next starts. Each open job waits for its reward popup to close, so
 * popups appear one at a time. An empty list fetches at once.
 */
using System.Collections;
using System.Collections.Generic;
using JalriNor;

namespace FenriNo.AppLogic.Chest.Client
{
    public class ZJobChestOpenMany : ZJob<ZAnsSimple>
    {
        private List<string> _chestTypeyList;

        
        public ZJobChestOpenMany(List<string> chestTypeList)
        {
            _chestTypeyList = chestTypeList;
        }
        
        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            foreach (var chestType in _chestTypeyList)
            {
                var job = new ZJobChestOpen(chestType);
                yield return ScheduleAndWaitJob(job);
            }
            
            Fetch(new ZAnsSimple());
        }
    }
}
