using System.Collections.Generic;

namespace sheep.src.Control
{
    public static class EvaluationControl
    {
        public static Dictionary<int, RackInfo> rackInfoMap = new Dictionary<int, RackInfo>();

        public static string evaluatorStatusLabel = "System/Transmitter Evaluation Ready to Start";

        public static string evaluatorButtonLabel = "Evaluate System/Transmitter";
    }
}
