/*
 * Reads each rack's version and bootloader version from the logged-in System/Transmitter and keeps
 * the results per rack number. Evaluate also fills both progress logs and the texts that
 * MainPage.Refresh reads back. The tests expect Application.Logout to empty the map and restore
 * both starting texts.
 */
using System.Collections.Generic;

namespace sheep.src.Control
{
    public static class EvaluationControl
    {
        /// <summary>
        /// Keyed by rack number from 1 up to the count read at the last evaluation, and emptied at
        /// the start of each evaluation that finds a login.
        /// </summary>
        public static Dictionary<int, RackInfo> rackInfoMap = new Dictionary<int, RackInfo>();

        public static string evaluatorStatusLabel = "System/Transmitter Evaluation Ready to Start";

        public static string evaluatorButtonLabel = "Evaluate System/Transmitter";

        public static void Evaluate()
        {
            // Without a login the map, the logs and the button text keep their earlier contents;
            // only the status text changes.
            if (!Application.IsLoggedIn())
            {
                evaluatorStatusLabel = "Log in to the System/Transmitter before evaluating it";
                return;
            }

            rackInfoMap.Clear();
            ProgressControl.RackEvaluatorProgressLogClear();
            ProgressControl.RackEvaluatorProgressFullLogClear();

            int numberOfRacks = Application.ReadNumberOfRacks();
            int numberOfInvalidRacks = 0;
            for (int rackNum = 1; rackNum <= numberOfRacks; rackNum++)
            {
                RackInfo rackInfo = new RackInfo();
                rackInfo.Version = Application.ReadRackVersion(rackNum);
                rackInfo.BootloaderVersion = Application.ReadBootloaderVersion(rackNum);
                // A rack's validity depends only on its main version; an unreadable bootloader
                // version alone does not make it invalid. For example, with three racks where the
                // third has no channels, the status reads "3 rack(s), 1 not valid".
                rackInfo.Valid = (rackInfo.Version != SheepConstants.UNKNOWN_VERSION);
                if (!rackInfo.Valid)
                {
                    numberOfInvalidRacks++;
                }
                rackInfoMap[rackNum] = rackInfo;

                ProgressControl.RackEvaluatorProgressLogAdd("Rack " + rackNum + " of " + numberOfRacks + " evaluated");
                ProgressControl.RackEvaluatorProgressFullLogAdd(rackInfo.ToString());
            }

            evaluatorStatusLabel = "System/Transmitter Evaluated: " + numberOfRacks + " rack(s), " + numberOfInvalidRacks + " not valid";
            evaluatorButtonLabel = "Evaluate System/Transmitter Again";
        }
    }
}
