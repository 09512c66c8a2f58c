/*
 * Singleton scores display whose Init takes an ABV game and a flag.
 */
namespace Assets.Scripts.Commands.Displays
{
    internal class ScoresManager : zfMonoBehaviourSingleton<ScoresManager>
    {
        public void Init(ddNet.Logic.ABV.Model.Game data, bool b)
        {
        }
    }
}
