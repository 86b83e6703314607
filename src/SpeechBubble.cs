/*
 * Shows short text in a bubble in response to static events from MicrophoneInput and Ship, and to
 * direct ShowMessage calls. Handlers are subscribed in OnEnable and removed in OnDisable, so a
 * disabled bubble receives nothing.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Windows.Speech;

public class SpeechBubble : MonoBehaviour
{
    public TextMeshProUGUI text;
    public Image bubble;

    /// <summary>
    /// Counts ShowMessage calls so a delayed clear can tell whether a newer message replaced it.
    /// </summary>
    private int _messageCount;

    private void OnEnable()
    {
        bubble.transform.localScale = Vector3.zero;
        MicrophoneInput.OnUserSpeaking += OnUserSpeaking;
        MicrophoneInput.OnKeyword += OnKeyword;
        MicrophoneInput.OnMicrophoneTimeout += OnMicrophoneTimeout;
        Ship.OnShoot += ShipOnShoot;
        Ship.OnSpeedChanged += ShipOnSpeedChanged;
    }

    private void OnDisable()
    {
        MicrophoneInput.OnUserSpeaking -= OnUserSpeaking;
        MicrophoneInput.OnKeyword -= OnKeyword;
        MicrophoneInput.OnMicrophoneTimeout -= OnMicrophoneTimeout;
        Ship.OnShoot -= ShipOnShoot;
        Ship.OnSpeedChanged -= ShipOnSpeedChanged;
    }
    
    /// <summary>
    /// async void, so overlapping calls are not cancelled; only the newest call's one-second timer
    /// clears the message.
    /// </summary>
    public async void ShowMessage(string message, bool scaleOut = true)
    {
        // Calls at 0 s and 0.5 s get counts 1 and 2; the first wakes at 1 s, sees 2, and returns,
        // and the second clears the text at 1.5 s.
        var messageCount = ++_messageCount;
        AnimateIn();

        text.text = message;

        await System.Threading.Tasks.Task.Delay(System.TimeSpan.FromSeconds(1));

        if (messageCount != _messageCount)
        {
            return;
        }

        text.text = "";

        if (scaleOut)
        {
            AnimateOut();
        }
    }

    private void AnimateOut()
    {
        // Returns only when both are missing.
        if (!bubble && !text)
        {
            return;
        }
        
        bubble.transform.DOScale(Vector3.zero, 0.1f);
        text.transform.DOScale(Vector3.zero, 0.1f);
    }

    private void AnimateIn()
    {
        if (!bubble && !text)
        {
            return;
        }

        bubble.transform.DOScale(Vector3.one, 0.1f);
        text.transform.DOScale(Vector3.one, 0.1f);
    }

    private void ShipOnShoot()
    {
        ShowMessage("shoot");
    }

    private void ShipOnSpeedChanged(int previous, int current)
    {
        // The max-speed check comes first: with NumSpeedSteps 5, (4, 5) shows "max speed", and (5,
        // 5) from a clamped increase shows nothing.
        if(current == FindObjectOfType<Ship>().NumSpeedSteps && current != previous)
        {
            ShowMessage("max speed");
        } 
        else if (current > previous)
        {
            ShowMessage("faster");
        } else if (current < previous)
        {
            ShowMessage("slower");
        }
    }
    
    private void OnKeyword(PhraseRecognizedEventArgs args)
    {
        ShowMessage(args.text);
    }

    private void OnUserSpeaking()
    {
        AnimateIn();
        // No timer here: the dots stay until a message clears them or the timeout hides the
        // bubble.
        text.text = "...";
    }

    private void OnMicrophoneTimeout()
    {
        text.text = "";
        bubble.transform.DOScale(Vector3.zero, 0.1f);
    }
}
