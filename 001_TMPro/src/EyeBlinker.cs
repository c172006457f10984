/*
 * Rotates an eye socket to blink at random intervals drawn from m_doBlinkTimer, driving the blink
 * each LateUpdate. One timer counts both the wait between blinks and the blink itself, and DoBlink
 * and StopBlink reset it.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class EyeBlinker : MonoBehaviour
{
    [MinMaxRange( 0, 60 )]
    [SerializeField]
    MinMaxRange m_doBlinkTimer = new MinMaxRange( 2.0f, 10.0f );
    [SerializeField]
    float m_blinkTime = 0.25f;

    [SerializeField]
    Transform m_eyesSocket;
    [SerializeField]
    Vector2 m_minMaxRotation;
    [SerializeField]
    Vector3 m_startRotation;

    bool m_blinking;
    Vector3 m_currentRotation;
    float m_blinkTimer;
    /// <summary>
    /// Starts at zero, so the first blink begins on the first LateUpdate.
    /// </summary>
    float m_nextBlinkTime;

    void Start()
    {
        m_eyesSocket.localEulerAngles = m_startRotation;
        m_currentRotation = m_startRotation;
    }

    void DoBlink()
    {
        m_blinking = true;
        m_blinkTimer = 0;
    }

    void LateUpdate()
    {
        if ( m_blinking )
        {
            m_blinkTimer += Time.deltaTime;

            // Maps progress 0 to 1 onto a triangle that goes 0, then 1, then 0. At half of 0.25 s,
            // Lerp gives 0, so value is 1 and x reaches m_minMaxRotation.y.
            float value = Mathf.Lerp( -1, 1, m_blinkTimer / m_blinkTime );
            value = Mathf.Abs( value );
            value = 1.0f - value;

            UpdateBlink( value );
            if( m_blinkTimer >= m_blinkTime )
            {
                StopBlink();
            }
        }
        else
        {
            m_blinkTimer += Time.deltaTime;
            if( m_blinkTimer >= m_nextBlinkTime )
            {
                DoBlink();
            }

            m_eyesSocket.localEulerAngles = m_startRotation;
        }
    }

    void UpdateBlink( float currentValue )
    {
        // Only x changes; y and z keep their values from m_startRotation.
        currentValue = Mathf.Lerp( m_minMaxRotation.x, m_minMaxRotation.y, currentValue );
        m_currentRotation.x = currentValue;
        m_eyesSocket.localEulerAngles = m_currentRotation;
    }

    void StopBlink()
    {
        m_blinking = false;
        m_blinkTimer = 0;
        m_nextBlinkTime = m_doBlinkTimer.RandomValue;
    }
}
