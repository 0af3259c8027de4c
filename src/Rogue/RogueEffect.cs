namespace Alvimex.Rogue
{
    /// <summary>
    /// エフェクト: the component of the prefabs under Resources/RogueEffects. It scrolls with the
    /// run as every RogueObj does.
    /// </summary>
    public class RogueEffect : RogueObj
    {
    }
}
