// Stand-in for the NGUI plug-in: only the members the game calls.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName;
}

public static class RealTime
{
    public static float deltaTime => Time.deltaTime;
}
