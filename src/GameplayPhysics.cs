using UnityEngine;

public class GameplayPhysics : MonoBehaviour
{
    public bool enablePhysic;
    public float physicStepTime;
    public float timeScale;
    public int simulationStep;

    private float timer;

    public int targetFrameRate;


    // Start is called before the first frame update
    void Start()
    {

    }

    public void EnablePhysic(bool enable)
    {
        // Switches Unity's global 2D physics simulation on or off for every body.
        Physics2D.autoSimulation = enable;
    }

    public void ResetCounter()
    {
        simulationStep = 0;
    }

    public float GetCurrentTime()
    {
        // Elapsed simulated time. For example, 100 steps × 0.02 = 2 seconds.
        return simulationStep * physicStepTime;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
