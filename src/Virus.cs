/*
 * After StartSpawn, clones the template bomb under its parent every 10 seconds, starting after 3
 * seconds. Each spawn sets the Animator's Open flag for 0.2 seconds and plays a sound.
 */
using UnityEngine;

public class Virus : MonoBehaviour {

    public GameObject bombOrigin;
    public GameObject SoundsManager;
    public AudioClip spawnAudio;
    int timer = 10;

	public void StartSpawn()
    {
        InvokeRepeating("SpawnBomb", 3, timer);
    }

    void SpawnBomb()
    {
        GameObject bomb = Instantiate(bombOrigin, bombOrigin.transform.parent);
        bomb.gameObject.SetActive(true);
        this.GetComponent<Animator>().SetBool("Open", true);
        Invoke("ResetAnimator", 0.2f);
        SoundsManager.GetComponent<Sounds>().PlayAudio(spawnAudio, false);
    }

    void ResetAnimator()
    {
        this.GetComponent<Animator>().SetBool("Open", false);
    }

    public void StopSpawnBombs()
    {
        // Also cancels any pending ResetAnimator, so Open is cleared here directly.
        CancelInvoke();
        this.GetComponent<Animator>().SetBool("Open", false);
    }
}
