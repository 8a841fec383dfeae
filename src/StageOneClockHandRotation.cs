using DG.Tweening;
using NORVATEC;
using UnityEngine;

/// <summary>
/// Rotates the hand either smoothly at speed degrees per second or in steps of intervalZ every
/// intervalSecond.
/// </summary>
public class StageOneClockHandRotation : MonoBehaviour
{
    public float speed = -100f;

    public bool isContinuous;
    public float intervalSecond = 1;
    public float intervalZ = -1;

    private float m_Timer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (isContinuous)
        {
            transform.Rotate(0, 0, Time.deltaTime * speed, Space.Self);
            return;
        }

        m_Timer += Time.deltaTime;
        if (m_Timer >= intervalSecond)
        {
            // Subtracting instead of resetting keeps the leftover time; for example, 1.02 s with a
            // 1 s interval leaves 0.02 s.
            m_Timer -= intervalSecond;
            transform.Rotate(0, 0, intervalZ, Space.Self);
        }
    }

}
