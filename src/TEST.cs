/*
 * Test hook that adds the Chameleon achievement to the logged user's list and saves the user, but
 * only when that list is not null.
 */
using UnityEngine;

public class TEST : MonoBehaviour {

    public void Test()
    {
        if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Achievements != null)
        {
            TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Achievements.Add(AchievementTypes.Chameleon);
            PersistenceManager.SaveLoggedUser(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser);
        }
    }
}
