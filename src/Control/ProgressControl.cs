using System.Text;

namespace sheep.src.Control
{
    public static class ProgressControl
    {
        private static StringBuilder rackEvaluatorProgressLog = new StringBuilder();

        private static StringBuilder rackEvaluatorProgressFullLog = new StringBuilder();

        public static void RackEvaluatorProgressLogClear()
        {
            rackEvaluatorProgressLog.Clear();
        }

        public static void RackEvaluatorProgressFullLogClear()
        {
            rackEvaluatorProgressFullLog.Clear();
        }
    }
}
