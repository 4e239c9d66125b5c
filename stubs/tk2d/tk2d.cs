// Stand-in for the 2D Toolkit sprite kit (tk2d): sprites and their animator, holding what is set.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    /// <summary>Stand-in only: the clip last played.</summary>
    public string playingClip;
    public void Play(string name) { playingClip = name; }
    /// <summary>Plays the clip set last again (the default clip when none).</summary>
    public void Play() { if (playingClip == null) playingClip = "default"; }
    public override string Describe() { return playingClip == null ? null : "tk2d " + playingClip; }
}
