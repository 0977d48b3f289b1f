using System.Collections.Generic;
using System.Linq;
using FenriNo.Skeleton.Events;

namespace FenriNo.Common.Messaging
{
  public partial class ZFileEventStorage<TEvent>
  {
    /// <summary>
    /// Hands a copy of the events to the save thread and wakes it, so later changes to the list do
    /// not reach a save in flight.
    /// </summary>
    private void UpdateEventsToSave()
    {
      ZFileEventStorage<TEvent>._saveQueue.Enqueue(new ZFileEventStorage<TEvent>.QueueItem()
      {
        filePath = this._filePath,
        events = this._cachedEvents.Cast<ZIEvent>().ToList<ZIEvent>()
      });
      ZFileEventStorage<TEvent>._manualResetEvent.Set();
    }
  }
}
