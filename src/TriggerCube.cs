/*
 * Switches sets of behaviours, particle systems and GameObjects between an idle and an active
 * state for colliders tagged "Snake". Start applies the idle state, which is off, or on when
 * IsInverse is set. After DealyTime seconds of contact the active state is applied. On leaving,
 * the idle state returns at once when IsExitDisable is true.
 */
using UnityEngine;
using System.Collections;

public class TriggerCube : MonoBehaviour
{

    [Header("是否反向操作")]
    public bool IsInverse;

    public Behaviour[] EnableCol = new Behaviour[0];
    public ParticleSystem[] EnableParticleSystemCol = new ParticleSystem[0];
    public GameObject[] ActiveObjCol = new GameObject[0];

    public float DealyTime;

    public bool IsExitDisable = true;

    private bool IsStay;

    void Start()
    {

        // Null entries are logged and skipped here.
        foreach (var varBehaviour in EnableCol)
        {
            if (varBehaviour)
            {
                varBehaviour.enabled = IsInverse;
            }
            else
            {
                Debug.LogError(" TriggerCube Error : " + name + " something null!! ");
            }
        }

        foreach (var varParticle in EnableParticleSystemCol)
        {
            if (varParticle)
            {
                if (IsInverse) varParticle.Play(true);
                else varParticle.Stop(true);
            }
            else
            {
                Debug.LogError(" TriggerCube Error : " + name + " something null!! ");
            }
        }

        foreach (var varObj in ActiveObjCol)
        {
            if (varObj)
            {
                varObj.SetActive(IsInverse);
            }
            else
            {
                Debug.LogError(" TriggerCube Error : " + name + " something null!! ");
            }
        }

    }

    /// <summary>
    /// This runs every physics step during contact, so each step starts another delayed Enter; each
    /// one acts only if IsStay is still true when its wait ends.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Snake")
        {
            IsStay = true;

            StartCoroutine(Enter());
        }
    }

    IEnumerator Enter()
    {
        yield return new WaitForSeconds(DealyTime);

        // IsStay is read only after the wait: with DealyTime 1, entering at 0 s, leaving at 0.5 s
        // and returning at 0.8 s still activates at 1 s.
        if (IsStay)
        {
            foreach (var varBehaviour in EnableCol)
            {
                varBehaviour.enabled = !IsInverse;
            }

            foreach (var varParticle in EnableParticleSystemCol)
            {
                if (IsInverse)
                {
                    varParticle.Stop(true);
                }
                else
                {
                    varParticle.Play(true);
                }
            }

            foreach (var varObj in ActiveObjCol)
            {
                varObj.SetActive(!IsInverse);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // When this is false, leaving changes nothing and IsStay stays true.
        if (!IsExitDisable)
        {
            return;
        }


        if (other.tag == "Snake")
        {
            // Pending Enter coroutines see this and skip their changes.
            IsStay = false;

            foreach (var varBehaviour in EnableCol)
            {
                varBehaviour.enabled = IsInverse;
            }

            foreach (var varParticle in EnableParticleSystemCol)
            {
                if (IsInverse)
                {
                    varParticle.Play(true);
                }
                else
                {
                    varParticle.Stop(true);
                }
            }

            foreach (var varObj in ActiveObjCol)
            {
                varObj.SetActive(IsInverse);
            }
        }
    }
}
