/*
 * Each frame, switches its UISprite to the open lock only when the baby, fun and kids modes are
 * all unlocked.
 */
using UnityEngine;

public class UltimateLock : MonoBehaviour
{

    void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The sprite is looked up every frame, and nothing happens if the object has none.
        UISprite lockSprite = (UISprite)this.gameObject.GetComponent(typeof(UISprite));
        if (lockSprite != null)
        {
            if(SingletonBehaviour<GameManager>.instance.IsModeUnlocked(GameManager.GameModes.baby) &&
                SingletonBehaviour<GameManager>.instance.IsModeUnlocked(GameManager.GameModes.fun) &&
                SingletonBehaviour<GameManager>.instance.IsModeUnlocked(GameManager.GameModes.kids) )
                lockSprite.spriteName = "Lock-OPEN";
            else
                lockSprite.spriteName = "Lock";
        }
    }

}
