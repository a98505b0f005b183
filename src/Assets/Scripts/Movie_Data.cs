/*
 * Holds a video clip along with two-entry title and description arrays, and returns the clip from
 * movieLoad.
 */
using UnityEngine;
using UnityEngine.Video;

public class Movie_Data : MonoBehaviour
{
    [SerializeField] string path;
    [SerializeField] VideoClip storedMovie;

    public string[] _title = new string[2];
    public string[] _description = new string[2];

    public VideoClip movieLoad()
    {
        return storedMovie;
    }
}
