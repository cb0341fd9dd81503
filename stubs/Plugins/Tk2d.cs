// Stand-ins for the 2D Toolkit plug-in's sprite, animator, text and UI button: they keep what the
// scripts set, so that a host can show it; nothing is drawn.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public string CurrentSprite { get; private set; }

    public void SetSprite(string spriteName)
    {
        CurrentSprite = spriteName;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public bool Playing { get; private set; }

    public void Play()
    {
        Playing = true;
    }

    public void Stop()
    {
        Playing = false;
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;

    // A tap on the item, from the host.
    public void SimulateClick()
    {
        if (OnClick != null)
        {
            OnClick();
        }
    }
}
