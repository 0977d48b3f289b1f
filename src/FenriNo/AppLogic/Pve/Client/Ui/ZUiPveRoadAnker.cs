/*
 * Holds road anchor points; the map draws roads through the first anchor only.
 */
using UnityEngine;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveRoadAnker : MonoBehaviour
    {
        public Transform[] ankers;
    }
}
