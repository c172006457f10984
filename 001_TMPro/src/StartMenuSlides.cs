/*
 * Steps through a sequence of slide objects, one per press of Action or Start. Init resets to
 * slide 0 and pushes OnInput as a menu input handler. A press on the last slide pops the handler
 * and invokes the finished callback.
 */
using UnityEngine;
using Rewired;

public class StartMenuSlides : MonoBehaviour 
{
    public GameObject[] sprites;

    public delegate void Finished();

    Finished onFinishedEvent;

    int currentSlide;

    public void Init(Finished finishedHandler)
    {
        onFinishedEvent = finishedHandler;

        currentSlide = 0;

        GameManager.InputManager.PushInputHandler(OnInput, InputManager.Mode.Menu);
    }
    
    void OnInput()
    {
        if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down) ||
            FoMInput.GetButton(InputManager.ButtonType.Start, InputManager.ButtonState.Down))
        {
            NextSlide();
        }
    }
        

    void NextSlide()
    {
        // The current slide is hidden and the next one shown. With 3 slides, presses move 0→1→2,
        // and the next press ends the sequence. With no slides, the first press ends it.
        if (currentSlide < sprites.Length - 1)
        {
            sprites[currentSlide].SetActive(false);
            currentSlide++;
            sprites[currentSlide].SetActive(true);
        }
        else
        {
            End();
        }
    }

    void End()
    {
        // The handler is removed before the callback runs, and the last slide is left active.
        GameManager.InputManager.PopHandler(OnInput);

        if (onFinishedEvent != null)
            onFinishedEvent();
    }

}
