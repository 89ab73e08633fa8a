/*
 * Sends pooled proton objects along a spline at random speeds. While spawning is on, a
 * self-restarting coroutine spawns one proton after each random delay. Each spawned proton's
 * SplineAnimator is tracked, and Update returns the proton to an inactive pool once its passedTime
 * exceeds 1. StopSpawning halts the timer and sends every tracked proton back to the pool at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnProtonOnSpline : MonoBehaviour 
{

    public Spline spline;
    public GameObject prefab;
    public float minSpawnInterval = 2f;
    public float maxSpawnInterval = 0.5f;
    public float minSpawnVelocity = 0.1f;
    public float maxSpawnVelocity = 1f;

    GameObject _instance;

    Coroutine _timerCoroutine;

    /// <summary>
    /// This flag stops StartSpawning from launching a second timer chain and keeps StopSpawning
    /// from running twice.
    /// </summary>
    bool isSpawning = false;
    List<SplineAnimator> _splineAnimator = new List<SplineAnimator>();

    List<GameObject> _protonPool = new List<GameObject>();

    void Update()
    {
        CheckAllAnimators();
    }

    public void StartSpawning()
    {
        if (isSpawning == false)
        {
            isSpawning = true;
            // The first spawn also waits a random delay.
            _timerCoroutine = StartCoroutine(SpawnTimer(Random.Range(minSpawnInterval, maxSpawnInterval)));
        }
    }

    public void StopSpawning()
    {
        if (isSpawning)
        {
            isSpawning = false;

            if (_timerCoroutine != null)
            {
                StopCoroutine(_timerCoroutine);
            }

            RemoveAllAnimators();
        }
    }

    public void SpawnProton()
    {
        GameObject go = GetProton();

        SplineAnimator animator = go.GetComponent<SplineAnimator>();

        animator.spline = spline;

        animator.speed = Random.Range(minSpawnVelocity, maxSpawnVelocity);

        // Resetting passedTime restarts a reused animator. Otherwise CheckAllAnimators would see
        // the old value above 1 and recycle the proton at once.
        animator.passedTime = 0;

        _splineAnimator.Add(animator);
    }

    GameObject GetProton()
    {
        GameObject proton;

        if (_protonPool.Count > 0)
        {
            proton = _protonPool[0];
            _protonPool.RemoveAt(0);
            proton.SetActive(true);
        }
        else
        {
            proton = Instantiate(prefab) as GameObject;
        }

        proton.SetActive(true);

        proton.transform.parent = transform;

        // Every proton starts at parameter 0, the spline's beginning.
        Vector3 position = spline.GetPositionOnSpline(0f);

        proton.transform.position = position;

        return proton;
    }

    void RecycleProton(GameObject proton)
    {
        proton.SetActive(false);
        // Pooled protons stay inactive under this object until GetProton reuses them, front first.
        _protonPool.Add(proton);
    }

    IEnumerator SpawnTimer(float duration)
    {
        yield return new WaitForSeconds(duration);

        OnTimerTick();

        // Each wait uses a fresh random delay. The next link of the chain is stored so that
        // StopSpawning stops whichever one is pending.
        _timerCoroutine = StartCoroutine(SpawnTimer(Random.Range(minSpawnInterval, maxSpawnInterval)));
    }

    void CheckAllAnimators()
    {
        for (int i = 0; i < _splineAnimator.Count; i++)
        {
            SplineAnimator animator = _splineAnimator[i];

            // A passedTime above 1 means the proton has finished its run along the spline.
            if (animator.passedTime > 1f)
            {
                _splineAnimator.RemoveAt(i);

                RecycleProton(animator.gameObject);
            }
        }
    }

    void RemoveAllAnimators()
    {
        while (_splineAnimator.Count > 0)
        {
            // Recycles tracked protons from the front until none remain, including protons still
            // mid-run.
            RecycleProton(_splineAnimator[0].gameObject);
            _splineAnimator.RemoveAt(0);
        }
    }

    void OnTimerTick()
    {        
        SpawnProton();
    }
}
