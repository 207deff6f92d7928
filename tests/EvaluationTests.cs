using System.Collections.Generic;
using sheep.src;
using sheep.src.Control;
using Xunit;

namespace sheep.Tests
{
    public class EvaluationTests
    {
        [Fact]
        public void EvaluatesEachRackAndMarksARackWithoutChannelsNotValid()
        {
            Dictionary<int, byte[]> threeRacks = ApplicationTests.TwoRacks();
            // Raising the rack count to 3 adds a rack with no channels at all. Its version reads
            // as unknown, so it is marked not valid.
            threeRacks[0x01000204] = new byte[] { 3 };
            ApplicationTests.LogIn(threeRacks);

            EvaluationControl.Evaluate();

            Assert.Equal(3, EvaluationControl.rackInfoMap.Count);
            Assert.True(EvaluationControl.rackInfoMap[1].Valid);
            Assert.Equal("1.2.3.5", EvaluationControl.rackInfoMap[2].Version);
            Assert.False(EvaluationControl.rackInfoMap[3].Valid);
            Assert.NotEqual("System/Transmitter Evaluation Ready to Start", EvaluationControl.evaluatorStatusLabel);
            Assert.NotEqual("Evaluate System/Transmitter", EvaluationControl.evaluatorButtonLabel);
            // The short log has one line per rack: three lines for three racks.
            Assert.Equal(3, ProgressControl.GetRackEvaluatorProgressLog().Split("\r\n", System.StringSplitOptions.RemoveEmptyEntries).Length);
            Assert.Contains(EvaluationControl.rackInfoMap[3].ToString(), ProgressControl.GetRackEvaluatorProgressFullLog());
            Application.Logout();
        }

        [Fact]
        public void EvaluateBeforeALoginReadsNothing()
        {
            // Logout first clears any state left by earlier tests, so an empty map shows that
            // Evaluate read nothing.
            Application.Logout();

            EvaluationControl.Evaluate();

            Assert.Empty(EvaluationControl.rackInfoMap);
            Assert.Contains("Log in", EvaluationControl.evaluatorStatusLabel);
        }
    }
}
