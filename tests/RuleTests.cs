using Alvimex.ScriptableObjects;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void StageRangesIncludeBothEnds()
        {
            var stages = new StageListAsset();
            stages.stageData.Add(new StageData { Id = "Slime", Start = 5, End = 10 });
            stages.stageData.Add(new StageData { Id = "Goblin", Start = 11, End = 20 });
            Assert.Equal("Slime", stages.GetRandomId(5));
            Assert.Equal("Slime", stages.GetRandomId(10));
            Assert.Equal("Goblin", stages.GetRandomId(11));
        }
    }
}
