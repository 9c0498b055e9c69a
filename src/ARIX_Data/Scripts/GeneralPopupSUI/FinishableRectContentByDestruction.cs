/*
 * Wraps a RectTransform as finishable content whose Finish destroys its GameObject once; the flag
 * turns repeat calls into no-ops, and Unity's bool check skips content already destroyed
 * elsewhere.
 */
using UnityEngine;

public class FinishableRectContentByDestruction : IFinishableRectContent
{
    private RectTransform content;
    private bool hasDestroyed = false;

    public FinishableRectContentByDestruction(RectTransform content)
    {
        this.content = content;
    }

    public RectTransform RectContents
    {
        get
        {
            return content;
        }
    }

    public void Finish()
    {
        if (!hasDestroyed)
        {
            hasDestroyed = true;

            if (content)
            {
                GameObject.Destroy(content.gameObject);
            }            
        }
    }
}
