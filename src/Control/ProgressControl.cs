/*
 * Keeps two text logs in static buffers: a short one with a line per evaluated rack and a full one
 * with each rack's details. EvaluationControl.Evaluate clears and fills them, and MainPage.Refresh
 * reads them back.
 */
using System.Text;

namespace sheep.src.Control
{
    public static class ProgressControl
    {
        private static StringBuilder rackEvaluatorProgressLog = new StringBuilder();

        private static StringBuilder rackEvaluatorProgressFullLog = new StringBuilder();

        public static void RackEvaluatorProgressLogAdd(string line)
        {
            // Each entry ends in CRLF, so the text splits back into one entry per line, which is
            // how EvaluationTests counts them.
            rackEvaluatorProgressLog.Append(line + "\r\n");
        }

        public static void RackEvaluatorProgressFullLogAdd(string line)
        {
            rackEvaluatorProgressFullLog.Append(line + "\r\n");
        }

        public static string GetRackEvaluatorProgressLog()
        {
            return rackEvaluatorProgressLog.ToString();
        }

        public static string GetRackEvaluatorProgressFullLog()
        {
            return rackEvaluatorProgressFullLog.ToString();
        }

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
