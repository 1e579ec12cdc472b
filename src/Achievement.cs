/*
 * Holds one achievement type, set at construction and read-only afterwards, and can list the
 * achievement type names.
 */
using System.Collections.Generic;

public class Achievement
{
    private AchievementTypes type;

    public Achievement(AchievementTypes type)
    {
        this.type = type;
    }

    public AchievementTypes Type
    {
        get
        {
            return type;
        }
    }

    /// <summary>
    /// Gets the enum as list.
    /// </summary>
    /// <returns>The enum as list.</returns>
    public static List<string> GetEnumAsList()
    {
        List<string> values = new List<string>();

        // Each name is looked up by integer value from 0 to the name count minus one, so the list
        // follows the enum's underlying numbering.
        for (int i = 0; i < System.Enum.GetNames(typeof(AchievementTypes)).Length; i++)
        {
            values.Add(System.Enum.GetName(typeof(AchievementTypes), i));
        }

        return values;
    }
}
