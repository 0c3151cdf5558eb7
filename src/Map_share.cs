using UnityEngine;

/// <summary>
/// A cell of the share picture: shows the number of the board cell it copies.
/// </summary>
public class Map_share : MonoBehaviour
{
    public tk2dSprite numsp;

    public int Num
    {
        set
        {
            numsp.GetComponent<Renderer>().enabled = value != 0;
            if (value != 0)
            {
                numsp.SetSprite(GameManager.Instance.GetSkin(), value.ToString());
            }
        }
    }
}
