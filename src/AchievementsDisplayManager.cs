using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The achievements screen: one icon per achievement, its object named after the achievement; an
/// unlocked achievement's icon is shown in full colour, a locked one greyed.
/// </summary>
public class AchievementsDisplayManager : zfMonoBehaviourSingleton<AchievementsDisplayManager>
{
    public Image[] Icons = new Image[0];

    public Color LockedColor = new Color(0.3f, 0.3f, 0.3f, 1f);

    private readonly HashSet<string> set = new HashSet<string>();

    private void Start()
    {
        foreach (var icon in Icons)
        {
            icon.color = set.Contains(icon.gameObject.name) ? Color.white : LockedColor;
        }
    }

    /// <summary>True when the achievement's icon is already shown as unlocked.</summary>
    public bool AchievementSet(string name)
    {
        return set.Contains(name);
    }

    /// <summary>Shows the achievement's icon as unlocked or locked.</summary>
    public void SetAchievementIcon(bool unlocked, string name)
    {
        if (unlocked)
        {
            set.Add(name);
        }
        else
        {
            set.Remove(name);
        }
        foreach (var icon in Icons)
        {
            if (icon.gameObject.name == name)
            {
                icon.color = unlocked ? Color.white : LockedColor;
            }
        }
    }
}
