/*
 * Intro screen for this game. When continuing is allowed, a click fades the product logo out,
 * plays the side-bar exit transition and then hands control on. Otherwise it skips the intro. When
 * loading finishes, the extra canvas is hidden and the theme music starts.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.UI;


public class ABVIntroManager : IntroManagerBase<Game, Player, Statistics>
{

	public override void ContinueClicked()
	{
		if (acceptcontinue)
		{
			zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
			MenuMask.SetActive(true);
			// Go tweens the property named "logoalpha" on this object to 0 over TransitionTime.
			// The onUpdate callback copies each step into ProductLogo.alpha, so the string must
			// keep naming a real property.
			Go.to(this, TransitionTime, new GoTweenConfig().floatProp("logoalpha", 0.0f).onUpdate(delegate(AbstractGoTween abstractGoTween)
			{
				ProductLogo.alpha = logoalpha;
			}).onComplete(delegate(AbstractGoTween abstractGoTween)
			{
				ProductLogo.gameObject.SetActive(false);
				zfTransitionQueueManager.Instance.Play("ExitSideBars", delegate
				{
					foreach (var item in SideBarsImages)
					{
						Go.to(item, 0.5f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 1)));
					}
					// A non-null AfterStartAction replaces the default step of telling the menu
					// screen manager it is fully loaded.
					if (AfterStartAction == null)
					{
						zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.FullyLoaded(true);
					}
					else
					{
						AfterStartAction();
					}
				});
			}));
		}
		else
		{
			Skipped();
		}
	}

    protected override void OnLoadComplete()
    {
		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdditionalCanvas.SetActive(false);
		SoundManager.Instance.PlayIfDone("Theme");
    }
}
