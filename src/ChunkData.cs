/*
 * Holds a chunk's platforms and character spawn points, which GManager reads when it places
 * chunks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChunkData : MonoBehaviour
{

    public List<GameObject> Platforms = new List<GameObject>();
    public List<Transform> CharPositions = new List<Transform>();

    /// <summary>
    /// Numbers platforms in list order starting from idx, e.g. idx 6 gives 6, 7, 8.
    /// </summary>
    public void SetChunkIndex(int idx)
    {
        int i = 0;
        foreach (GameObject p in Platforms)
        {
            p.GetComponent<LandingPlatform>().PlatformNumber = idx + i;
            i++;
        }
    }

}
