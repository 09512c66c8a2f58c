using System.Linq;
using ddNet.Logic.ABV.AI;
using ddNet.Logic.ABV.Model;
using Xunit;

namespace ABV.Tests.AI
{
    /// <summary>
    /// Each AI plays a whole game against another AI, routed as the client routes a local game,
    /// and every move it sends is one the rules allow.
    /// </summary>
    public class AIGameTests
    {
        private const int MaxSteps = 20000;

        [Fact]
        public void HannoPlaysAWholeGameAndOutscoresTheTestAI()
        {
            var run = new AIGame(new ABVHannoAI(), new ABVTestAI());
            run.Run(MaxSteps);

            Assert.Empty(run.Refused);
            Assert.True(run.Ended);
            Assert.NotEmpty(run.MovesOf("RequestPlaceAnimal", run.One));
            Assert.True(run.Game.Players[run.One].Score > run.Game.Players[run.Two].Score);
        }

        [Fact]
        public void TestAIPlaysAWholeGame()
        {
            var run = new AIGame(new ABVTestAI(), new ABVHannoAI());
            run.Run(MaxSteps);

            Assert.Empty(run.Refused);
            Assert.True(run.Ended);
        }

        [Fact]
        public void TemplateAIPlaysItsTemplateAndFallsBackWhereItCannot()
        {
            // The test AI (player two) takes the free fields in order, so Forestry is taken when
            // the template names it in round two (the test AI then starts).
            var template = "# round one\nHorseSheep\nExpansion Right done\nStone2\nWood3";
            var run = new AIGame(new ABVTemplateAI(new[] { template }), new ABVTestAI());
            run.Run(MaxSteps);

            Assert.Empty(run.Refused);
            Assert.True(run.Ended);
            var fields = run.MovesOf("RequestPlaceWorker", run.One).Select(a => (ActionFieldType)a[1]).ToList();
            Assert.Equal(new[] { ActionFieldType.Fishing, ActionFieldType.EarnFarmFields, ActionFieldType.Quarry }, fields.Take(3));
            Assert.NotEqual(ActionFieldType.Forestry, fields[3]);
            Assert.Equal(BorderDirection.Right, (BorderDirection)run.MovesOf("RequestCompleteActionDirection", run.One).First()[1]);
        }
    }
}
