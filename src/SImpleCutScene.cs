/*
 * Plays a two-panel story cut scene by queuing timed actions on a SequenceActionManager and then
 * running them. Start hides every dialog part and appends the steps for Dialogs[0], then
 * Dialogs[1], before starting the queue. A panel click sets a skip request on whichever action is
 * running. The skip button jumps straight to Finish. Finish raises onCompleted, fades the
 * CanvasGroup out and then destroys the object.
 */
using DG.Tweening;
using SolneDex.SeqAction;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SImpleCutScene : MonoBehaviour
{
    /// <summary>
    /// Parts of one panel: image01 and text01 appear first, then image02 and text02. imageHelp may
    /// be left empty; the other references are used without null checks.
    /// </summary>
    [System.Serializable]
    public class DialogInfo
    {
        public GameObject Dialog;
        public Image image01;
        public Image image02;
        public Text text01;
        public String textStr01;
        public Text text02;
        public String textStr02;
        public Image imageHelp;


    }

    [System.Serializable]
    public class OnStoryLineCompete : UnityEngine.Events.UnityEvent
    {
    }
    /// <summary>
    /// Needs at least two entries, because MakeDialog01 and MakeDialog02 index Dialogs[0] and
    /// Dialogs[1] directly.
    /// </summary>
    [SerializeField]
    DialogInfo[] Dialogs;
    public OnStoryLineCompete onCompleted;

    [SerializeField]
    private SequenceActionManager _actionManager;

    IEnumerator Start()
    {
        Init();


        // The builders only append actions, so this call order is the playback order. MakeDialog02
        // also hooks the handler that calls Finish.
        MakeDialog01();
        MakeDialog02();

        

        _actionManager.RunActions();

        yield break;
    }

    void Init()
    {
        // Every part starts hidden; each fade action's start handler turns its part back on when
        // its step begins.
        foreach (var d in Dialogs)
        {
            d.Dialog.SetActive(false);
            d.image01.enabled = false;
            d.image02.enabled = false;
            d.text01.enabled = false;
            d.text02.enabled = false;
            if (d.imageHelp != null)
            {
                d.imageHelp.enabled = false;
            }
        }
        _actionManager.Reset();
    }


    public void OnSkipButtonClick()
    {
        Finish();
    }

    void Finish()
    {
        // Requires a CanvasGroup on this object. Turning off interactable stops clicks on child
        // controls during the fade.
        CanvasGroup cvgr = GetComponent<CanvasGroup>();
        cvgr.interactable = false;

        if (onCompleted != null)
        {
            onCompleted.Invoke();
        }

        // onCompleted listeners have already run at this point; destruction waits for the 0.5
        // second fade to end.
        cvgr.DOFade(0f, 0.5f).OnComplete(delegate()//finish then destroy
                {
                    UnityEngine.Object.Destroy(gameObject);

                });
    }

    public void OnPanelClick()
    {
        // A click with no running action does nothing. How a skip request is handled is up to each
        // action type.
        BaseSequenceAction currentAction = _actionManager.RunningAction;
        if (currentAction != null)
        {
            currentAction.IsSkipRequest = true;
        }
    }

    void MakeDialog01()
    {
        var actionManager = _actionManager;
        // Only the first panel is preceded by this 2 second delay.
        actionManager.AddAction(new DelayAction { m_delay = 2.0f });

        var dialog = Dialogs[0];
        // add image 1

        {
            var action = new CanvasGroupFadeInAction();
            action.m_canvasGroup = dialog.image01.GetComponent<CanvasGroup>();
            // The panel is activated when the fade starts rather than in Init, so it stays hidden
            // through the delay.
            action.m_eventOnStart += delegate()
            {
                dialog.image01.enabled = true;
                dialog.Dialog.SetActive(true);
            };
            action.m_duration = 1.0f;
            actionManager.AddAction(action);

            var textAction = new TextTypeWriteEffectAction();
            textAction.m_text = dialog.text01;
            textAction.m_content = dialog.textStr01;
            actionManager.AddAction(textAction);


            action = new CanvasGroupFadeInAction();
            action.m_canvasGroup = dialog.image02.GetComponent<CanvasGroup>();
            action.m_eventOnStart += delegate()
            {
                dialog.image02.enabled = true;
            };
            action.m_duration = 1.0f;
            actionManager.AddAction(action);

            textAction = new TextTypeWriteEffectAction();
            textAction.m_text = dialog.text02;
            textAction.m_content = dialog.textStr02;
            actionManager.AddAction(textAction);

            // Its completion handler deactivates this panel before the next dialog's actions
            // begin.
            var pauseAtcion = new WaitSkipAction();
            actionManager.AddAction(pauseAtcion);
            pauseAtcion.m_eventOnComplete += delegate()
             {
                 dialog.Dialog.SetActive(false);
             };

        }


    }

    void MakeDialog02()
    {
        var actionManager = _actionManager;

        var dialog = Dialogs[1];
        // add image 1
        {
            var action = new CanvasGroupFadeInAction();
            action.m_canvasGroup = dialog.image01.GetComponent<CanvasGroup>();
            action.m_eventOnStart += delegate()
            {
                dialog.image01.enabled = true;
                dialog.Dialog.SetActive(true);
            };
            action.m_duration = 1.0f;
            actionManager.AddAction(action);

            var textAction = new TextTypeWriteEffectAction();
            textAction.m_text = dialog.text01;
            textAction.m_content = dialog.textStr01;
            actionManager.AddAction(textAction);


            action = new CanvasGroupFadeInAction();
            action.m_canvasGroup = dialog.image02.GetComponent<CanvasGroup>();
            action.m_eventOnStart += delegate()
            {
                dialog.image02.enabled = true;
            };
            action.m_duration = 1.0f;
            actionManager.AddAction(action);

            textAction = new TextTypeWriteEffectAction();
            textAction.m_text = dialog.text02;
            textAction.m_content = dialog.textStr02;
            actionManager.AddAction(textAction);

            var pauseAtcion = new WaitSkipAction();
            actionManager.AddAction(pauseAtcion);
            pauseAtcion.m_eventOnComplete += delegate()
             {
                 dialog.Dialog.SetActive(false);
             };

        }

        // Attached to the manager rather than to an action, so Finish runs once the whole queue
        // completes.
        actionManager.m_eventOnComplete += delegate()
        {
            Finish();
        };
    }
}
