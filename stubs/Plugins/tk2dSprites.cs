// Stand-in for 2D Toolkit's sprites: sprite collections, sprites chosen by id or name, clipped
// sprites and a sprite animator whose clips last a fixed time. Nothing is drawn.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public string[] spriteNames = new string[0];

    public int GetSpriteIdByName(string name)
    {
        if (spriteNames == null) return -1;
        for (int i = 0; i < spriteNames.Length; i++)
            if (spriteNames[i] == name) return i;
        // An unknown name gives -1 here. 2D Toolkit's GetSpriteIdByName gives 0 (the first sprite)
        // by default.
        return -1;
    }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public int spriteId;

    public void SetSprite(tk2dSpriteCollectionData collection, string name)
    {
        int id = collection == null ? -1 : collection.GetSpriteIdByName(name);
        if (id < 0)
        {
            Debug.LogWarning("tk2dSprite: no sprite named '" + name + "' in the collection");
            return;
        }
        Collection = collection;
        spriteId = id;
    }

    public void SetSprite(string name) { SetSprite(Collection, name); }

}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dSprite
{
    public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public string defaultClipName = "";
    public float clipLength = 0.5f;
    string clip;
    float left;

    public bool Playing { get { return left > 0f; } }

    public void Play() { Play(defaultClipName); }

    public void Play(string name)
    {
        clip = name;
        left = clipLength;
    }

    public bool IsPlaying(string name) { return Playing && clip == name; }

    void Update()
    {
        if (left > 0f) left -= Time.deltaTime;
    }
}
