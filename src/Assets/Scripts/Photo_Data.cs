/*
 * Holds a photo's title, description and size tweak, and loads its texture from Resources by path
 * on first request, then caches it.
 */
using UnityEngine;

public class Photo_Data : MonoBehaviour
{
    [SerializeField] string path;
    Texture storedTexture;

    public string[] _title = new string[2];
    public string[] _description = new string[2];
    public Vector2 _addSize = new Vector2(1,1);
    
    public Texture textLoad()
    {
        if(storedTexture == null)
        {
            storedTexture = (Texture)Resources.Load(path);
        }
        return storedTexture;
    }
}
