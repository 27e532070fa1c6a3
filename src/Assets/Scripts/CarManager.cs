/*
 * Plays one animated car through a queue of pending car visits. Active starts a loop that queues
 * an ordinary passing car at random intervals, plus a watcher that starts the first queued visit
 * once the animator's base layer is in state "None" and the queue is not empty. Each visit sets
 * the sprite and an animator bool, then starts a fresh watcher, so visits run one after another.
 * The public parameterless methods set or clear animator bools or start the stop sequences that
 * deliver a customer or run the stabber.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarManager : MonoSingleton<CarManager> {
    private const float MIN_TIME_APPEAR = 10;
    private const float MAX_TIME_APPEAR = 20;
        
    public enum eType 
    {
        NORMAL,
        STABBER,
        FIREGUN,
        
    };

    public List<Sprite> m_SpritesCars;

    public SpriteRenderer m_Sprite;

    //Car Movement
    private Animator m_Car;

    //Car Stop
    private Customer m_Customer;

    //Car List
    private List<IEnumerator> m_NextCar = new List<IEnumerator>();

    // Use this for initialization
    void Start () {
        m_Car = GetComponent<Animator>();
        m_Sprite = GetComponent<SpriteRenderer>();
    }

    public void Active()
    {
        StartCoroutine(ActivateCar());
        StartCoroutine(CheckNextCar());
    }

    //sets a car to move. If it's a NORMAL car type and there's a customer with it, it's a priority one
    public void MoveCar(eType type = eType.NORMAL, Customer customer = null)
    {
        // A STABBER or FIREGUN car, or a NORMAL car with a customer, is inserted at index 0, so a
        // later priority car jumps ahead of an earlier one; only a customerless NORMAL car goes to
        // the back.
        if(type != eType.NORMAL || customer != null){
            m_NextCar.Insert(0, MoveCarCoroutine(customer, type)); //priority car, will be first in list to be called
        } else {
            m_NextCar.Add(MoveCarCoroutine(customer, type));
        }
    }

    /// <summary>
    /// The enumerator is created at queue time, but its body runs only when CheckNextCar starts it,
    /// so the sprite and m_Customer change at that moment.
    /// </summary>
    IEnumerator MoveCarCoroutine(Customer customer, eType type)
    {
        if(type == eType.STABBER)
        {
            m_Sprite.sprite = m_SpritesCars[2]; //stabber car
            m_Customer = customer;
            m_Car.SetBool("moveToStopStabber", true);
        }
        else if (type == eType.FIREGUN)
        {
            m_Sprite.sprite = m_SpritesCars[0]; //boss car
            m_Car.SetBool("moveToStopFiregun", true);
        }
        else if(type == eType.NORMAL)
        {
            if (customer != null)
            {
                m_Sprite.sprite = m_SpritesCars[3]; //priority car
                m_Customer = customer;
                m_Car.SetBool("moveToStop", true); //move and stops
            }
            else
            {
                // The integer overload excludes the maximum, so with four sprites the index is 1,
                // 2 or 3.
                m_Sprite.sprite = m_SpritesCars[Random.Range(1, m_SpritesCars.Count)]; //normal car
                AudioManager.Instance.PlayFX(AudioManager.FXSounds.CAR);
                yield return LoadManager.Instance.Delay05;
                m_Car.SetBool("moveWS", true); //move without stop
            }
        }
        // Gives the animator a frame to act on the bool before the next watcher starts polling for
        // "None".
        yield return null;
        StartCoroutine(CheckNextCar());
    }

    IEnumerator CheckNextCar()
    {
        // Polled every frame; both the "None" state and a non-empty queue are needed to continue.
        while (!m_Car.GetCurrentAnimatorStateInfo(0).IsName("None") || m_NextCar.Count == 0)
        {
            yield return null;
        }
        StartCoroutine(m_NextCar[0]);
        m_NextCar.RemoveAt(0);
    }


    IEnumerator ActivateCar() {
        while(true)
        {
            MoveCar();
            // MoveCar runs before the first wait, so a car is queued as soon as Active is called;
            // later cars follow every 10 to 20 seconds of level time.
            yield return StartCoroutine(GameManager.Instance.LevelTimeWaitForSeconds(Random.Range(MIN_TIME_APPEAR, MAX_TIME_APPEAR)));
        }
    }

    public void ActiveFiregun ()
    {
        m_Car.SetBool("firegunAction", true);
    }

    //Car Stop
    IEnumerator StopCarCoroutine()
    {
        yield return StartCoroutine(GameManager.Instance.LevelTimeWaitForSeconds(1f));
        //Move Customer
        Vector3 posAux = transform.position;
        // The customer takes the car's x and y with z fixed at -80, and this becomes its
        // InitialPos.
        posAux.z = -80f;
        m_Customer.transform.position = posAux;
        m_Customer.InitialPos = posAux;
        m_Customer.Controller.GetStateMachine().Initialise(m_Customer.Controller, new CustomerIdleState());
        m_Customer.Controller.SetAnimator();

        yield return StartCoroutine(GameManager.Instance.LevelTimeWaitForSeconds(2f));
        m_Car.SetBool("stop", false);
        yield return m_Customer.StartCoroutine(m_Customer.MoveToPVIP());
        // If the player has not selected this customer by the time it reaches the VIP point, its
        // patience drops to 2 and it joins the fight queue.
        if (GameManager.Instance.SelectedCustomer != m_Customer)
        {
            m_Customer.CurrentPatience = 2f;
            GameManager.Instance.AddFightQueue(m_Customer);
        }
    }
    IEnumerator StopCarCoroutineStabber()
    {
        yield return StartCoroutine(GameManager.Instance.LevelTimeWaitForSeconds(0.5f));
        // Acts on whichever customer GameManager has selected, not on m_Customer.
        yield return StartCoroutine(GameManager.Instance.Stabber(GameManager.Instance.SelectedCustomer));
        yield return StartCoroutine(GameManager.Instance.LevelTimeWaitForSeconds(0.5f));

        m_Car.SetBool("stopStabber", false);
    }

    public void Stop()
    {
        StartCoroutine(StopCarCoroutine());
    }

    public void StopStabber()
    {
        StartCoroutine(StopCarCoroutineStabber());
    }

    //Move car states
    public void MoveWithoutStop()
    {
        m_Car.SetBool("moveWS", false);
    }

    public void MoveToStop()
    {
        m_Car.SetBool("moveToStop", false);
    }
    public void MoveToStopStabber()
    {
        m_Car.SetBool("moveToStopStabber", false);
    }

    public void MoveFromStop()
    {
        m_Car.SetBool("stop", true);
    }

    public void MoveFromStopStabber()
    {
        m_Car.SetBool("stopStabber", true);
    }

    public void FiregunIsReady()
    {
        StartCoroutine(FiregunIsReadyCoroutine());
    }

    public IEnumerator FiregunIsReadyCoroutine()
    {
        while (!DialogueManager.Instance.wait) yield return null;

        StartCoroutine(DialogueManager.Instance.WaitBetweenDialogues(0));

    }
}
