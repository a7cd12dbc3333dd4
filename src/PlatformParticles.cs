/*
 * Collects every child as a particle object and hides it on Awake. ShowParticles plays a fireworks
 * sound chosen by the level chunk, then turns the children on one by one in random order.
 */
using UnityEngine;
using System.Collections;

public class PlatformParticles : MonoBehaviour
{
    private GameObject[] particlesObjs;

    private void Awake()
    {
        particlesObjs = new GameObject[transform.childCount];
        for (int i = 0, length = particlesObjs.Length; i < length; i++)
        {
            particlesObjs[i] = transform.GetChild(i).gameObject;
            particlesObjs[i].SetActive(false);
        }
    }

    public void ShowParticles()
    {
        // Chunks 0 and 2 play fireworks1 at 0.8 volume and chunk 1 plays fireworks2. Chunks 3 and
        // above always play fireworks2.
        if (LevelManager.currentLevelChunkID < 3)
        {
            switch(LevelManager.currentLevelChunkID % 2)
            {
                case 0:
                    FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.fireworks1, 0.8f);
                    break;
                case 1:
                    FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.fireworks2);
                    break;
            }
        }
        else
        {
            FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.fireworks2);
        }
        StartCoroutine(ShowParticlesCor());
    }

    IEnumerator ShowParticlesCor()
    {
        for (int i = 0, length = particlesObjs.Length; i < length; i++)
        {
            int disabledParticleIndex = -1;
            // Keeps drawing random indices until one lands on an inactive child, so each child is
            // turned on once in a shuffled order.
            do
            {
                disabledParticleIndex = Random.Range(0, particlesObjs.Length);
            } while (particlesObjs[disabledParticleIndex].activeSelf);

            particlesObjs[disabledParticleIndex].SetActive(true);
            // The delay uses real time, so it still advances when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.2f);
        }
    }
}
