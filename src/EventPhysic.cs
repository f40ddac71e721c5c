/*
 * TestServerRequest posts a JSON body to url once, half a second after start, and logs the error
 * or the reply. TestPhysics turns off automatic 2D physics and steps the world itself. Simulation
 * launches the ball, calls Physics2D.Simulate a fixed number of times and logs where the ball ends
 * up. MassSimulation repeats that run iterationTime times from the start point. The isSimulated
 * flag is shared by both, so no new run can start while one is active.
 */
using System.Collections;
using UnityEngine;

public class TestServerRequest : MonoBehaviour
{

    public string url;

    IEnumerator Start()
    {
        Debug.Log("Wait");

        yield return new WaitForSeconds(0.5f);

        System.Collections.Generic.Dictionary<string, string> headers = new System.Collections.Generic.Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        info info = new info();
        info.id = "device0032323";

        // JsonUtility writes the public fields of info, so the body is an object holding only id.
        string json = JsonUtility.ToJson(info);
        byte[] bin = System.Text.Encoding.UTF8.GetBytes(json);

        // Passing post data makes WWW send a POST with the Content-Type header set above.
        using (WWW w = new WWW(url, bin, headers))
        {
            yield return w;
            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.Log(w.error);
            }
            else {
                Debug.Log(w.text);
            }
        }
    }
}
public class TestPhysics : MonoBehaviour
{
    public Transform startPoint;
    public Transform direction;
    public Transform ball;
    public float speed;
    bool isSimulated;

    public float simulateTime;

    public float deltaTime;

    public int iterationTime;

    private void Start()
    {
        // With this off, the ball moves only through the Simulate calls below, so each run covers
        // exactly the steps it counts.
        Physics2D.autoSimulation = false;
    }

    public void StartSimulation()
    {
        if (!isSimulated)
        {
            ball.transform.position = startPoint.position;
            // The launch follows the local up axis of direction, scaled by speed.
            Vector3 velocity = direction.up * speed;
            StartCoroutine(Simulation(velocity, deltaTime));
        }
    }

    public void StartMassSimulation()
    {
        if (!isSimulated)
        {
            StartCoroutine(MassSimulation());
        }
    }

    IEnumerator MassSimulation()
    {
        Vector3 vel = direction.up * speed;
        for (int i = 0; i < iterationTime; i++)
        {
            // Held from here, as each nested run clears it when it ends.
            isSimulated = true;
            ball.transform.position = startPoint.position;
            yield return new WaitForEndOfFrame();
            // Yielding the nested enumerator makes this loop wait until that run has finished.
            yield return Simulation(vel, deltaTime);
        }
    }

    IEnumerator Simulation(Vector3 velocity, float deltaTime)
    {
        isSimulated = true;

        yield return new WaitForEndOfFrame();

        var rigid2d = ball.GetComponent<Rigidbody2D>();
        rigid2d.velocity = velocity;

        // The int cast truncates before adding one. For example, simulateTime 2 and deltaTime 0.5
        // give 4 + 1 = 5 steps.
        int tickCount = (int)(simulateTime / deltaTime) + 1;

        while (tickCount > 0)
        {
            Physics2D.Simulate(deltaTime);
            // Waiting deltaTime between steps paces the run in real time, at about tickCount ×
            // deltaTime seconds.
            yield return new WaitForSeconds(deltaTime);
            tickCount -= 1;
        }

        isSimulated = false;

        // Six decimals let small differences between runs show.
        Debug.Log(ball.position.ToString("F6"));
    }
}

[System.Serializable]
public class info
{
    public string id;
}
