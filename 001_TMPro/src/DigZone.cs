/*
 * Dig area for treasure search mode. While the zone is active and the player is searching, Update
 * picks the nearest still-buried child treasure each frame and feeds the player a tail-wag blend
 * by distance band. Activation digs up that treasure and completes at once. When a dug-up treasure
 * leaves none buried, the parent treasure zone is completed and search mode ends. ActivateZone and
 * DeactivateZone toggle the border indicator and the camera offset.
 */
using UnityEngine;

public class DigZone : ActionBaseObject
{
    private Resource_Treasure[] m_treasures;
    private int m_currentIndex = 0;
    private bool m_zoneActive = false;
    [SerializeField] private GameObject m_borderIndicator;

    private const float m_maxDistance = 5f;
    private float m_wagTailBlend = 0f;
    private int m_searchZone = 0;
    private float m_timeInSearchZone = 0f;
    private const float m_lerpTimeBetweenSrachZoneTransitions = 1f;

    private Resource_Treasure m_currentDiggingTreasure;
    [SerializeField] private float m_cameraDistanceOffset = 0.5f;


    protected override void AwakeChild()
    {
        // Child treasures are gathered once here and indexed by m_currentIndex.
        m_treasures = GetComponentsInChildren<Resource_Treasure>();
    }

    public override bool CanActivate()
    {
        return GameManager.PlayerManager.IsSearching && m_zoneActive;
    }

    protected override void ActivateChild()
    {
        base.ActivateChild();

        // m_currentIndex is -1 when Update last found no buried treasure, and it is refreshed only
        // while the zone is active and searching; with -1, activation only completes.
        if (m_currentIndex >= 0)
        {
            m_currentDiggingTreasure = m_treasures[m_currentIndex];
            m_currentDiggingTreasure.RegisterToCompletedEvent(TreasureDugUp);
            m_currentDiggingTreasure.ActivateDigUp();
        }

        Completed();
    }

    private void TreasureDugUp()
    {
        if (!IsValid())
        {
            // Requires the parent to carry a TreasureZone component.
            transform.parent.GetComponent<TreasureZone>().CompletedTreasureZone();
            GameManager.PlayerManager.DeActivateTreasureSearchMode();
        }
    }

    private bool IsValid()
    {
        for (int i = 0; i < m_treasures.Length; ++i)
        {
            if (m_treasures[i].IsBuried())
            {
                return true;
            }
        }

        return false;
    }

    void Update()
    {
        if (m_zoneActive && GameManager.PlayerManager.IsSearching)
        {
            float closestDistance = float.MaxValue;
            float activeDistance = 0;

            m_currentIndex = -1;
            for (int i = 0; i < m_treasures.Length; ++i)
            {
                if (m_treasures[i].IsBuried())
                {
                    float playerDistance = m_treasures[i].PlayerDistance();
                    float centreDistance = m_treasures[i].PlayerCentreDistance();

                    // Each treasure is scored by the smaller of its player and centre distances.
                    // m_currentIndex ends on the closest, and that treasure's own interact
                    // distance sets the bands.
                    if (playerDistance < closestDistance || centreDistance < closestDistance)
                    {
                        if (playerDistance < centreDistance)
                        {
                            closestDistance = playerDistance;
                        }
                        else
                        {
                            closestDistance = centreDistance;
                        }
                        activeDistance = m_treasures[i].m_interactDistance;
                        m_currentIndex = i;
                    }
                }
            }

            UpdateTailWag(closestDistance, activeDistance);
        }
    }

    private void UpdateTailWag(float distance, float interactDistance)
    {
        float targetTailWagBlend = 0f;
        int targetSearchZone = -1;

        // Bands for an interact distance of 2: a distance of 1.5 gives zone 1 (blend 1), 3 gives
        // zone 2 (0.7), 5 gives zone 3 (0.3) and 7 gives zone 4 (0). Exactly 2 still counts as
        // zone 1. With nothing buried, float.MaxValue against 0 gives zone 4.
        if (distance > interactDistance)
        {
            if (distance < interactDistance * 2)
            {
                targetTailWagBlend = 0.7f;
                targetSearchZone = 2;
            }
            else if (distance < interactDistance *3)
            {
                targetTailWagBlend = 0.3f;
                targetSearchZone = 3;
            }
            else
            {
                targetTailWagBlend = 0f;
                targetSearchZone = 4;
            }
        }
        else
        {
            targetTailWagBlend = 1f;
            targetSearchZone = 1;
        }

        if (targetSearchZone != m_searchZone)
        {
            m_timeInSearchZone = 0f;
            m_searchZone = targetSearchZone;
        }

        // The lerp weight grows from 0 to 1 over one second spent in the current zone, so the
        // blend eases toward the target. On the first frame of a new zone the weight is 0 and the
        // blend does not move.
        float timeLerp = Mathf.Clamp01(m_timeInSearchZone / m_lerpTimeBetweenSrachZoneTransitions);

        m_wagTailBlend =  Mathf.Lerp(m_wagTailBlend, targetTailWagBlend, timeLerp);

        m_timeInSearchZone += Time.deltaTime;
        GameManager.PlayerManager.UpdateTailWag(m_wagTailBlend);
    }

    public void ActivateZone()
    {
        m_zoneActive = true;

        if (m_borderIndicator)
        {
            m_borderIndicator.SetActive(true);
        }

        GameManager.CameraManager.ApplyDistanceOffset(m_cameraDistanceOffset);
    }

    public void DeactivateZone()
    {
        m_zoneActive = false;

        if (m_borderIndicator)
        {
            m_borderIndicator.SetActive(false);
        }

        GameManager.CameraManager.ResetDistanceOffset();
    }

    public override void Terminate()
    {
        base.Terminate();

        m_zoneActive = false;
    }
}
