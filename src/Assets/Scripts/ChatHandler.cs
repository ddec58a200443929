/*
 * Runs a two-player text chat over a GameSparks real-time session. Start looks up the network
 * components by object name and wires the chat and send buttons. SendMessage packs the text, a
 * time stamp and the player name into RTData keys 1, 2 and 3, sends them reliably and logs the
 * message locally as "Me", while OnMessageRecieved reads the same keys back from an incoming
 * packet. Both paths end in UpdateChatLog, which keeps a bounded queue of formatted lines and
 * redraws the whole log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;
using GameSparks.RT;
using System;

public class ChatHandler : MonoBehaviour {

    /// <summary>
    /// Maximum number of messages kept; once it is exceeded, the oldest message is dropped.
    /// </summary>
    public int elementsInChatLog = 7;

    public GameObject chatWindow;
    public Button chatButton;
    /// <summary>
    /// Tracks whether the chat window is open; it is kept out of serialization, so the value set by
    /// InitiateChat is the one in effect.
    /// </summary>
    [NonSerialized]
    public bool chatWindowsActive;

    /// <summary>
    /// Formatted messages, oldest first; the visible log is rebuilt from this queue.
    /// </summary>
    private Queue<string> chatLog = new Queue<string>();
    private NetworkScript network;

    public InputField messageInput;
    public Button sendButton;

    public Text chatLogOutput;
    public Text inputFieldText;
    private TextAnimation mainTextAnimation;

    private GameSparksRTUnity gameSparksRTUnity;

    private void Start()
    {
        chatLogOutput.text = string.Empty;
        gameSparksRTUnity = GameObject.Find("NetworkManager").GetComponent<GameSparksRTUnity>();
        network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
        mainTextAnimation = GameObject.FindWithTag("TextAnimation").transform.Find("MainText").GetComponent<TextAnimation>();
        InitiateChat();
    }

    public void InitiateChat()
    {
        //Initiate and set up chat windows
        chatButton.transform.parent.gameObject.SetActive(true);
        chatWindow.SetActive(false);
        chatButton.transform.GetComponent<Text>().text = "Start Chat";
        chatButton.onClick.AddListener(ToggleChatWindow);
        sendButton.onClick.AddListener(SendMessage);
        chatWindowsActive = false;
    }

    /// <summary>
    /// The keys mirror SendMessage: 3 is the sender name, 1 the message and 2 the time stamp.
    /// </summary>
    public void OnMessageRecieved(RTPacket packet)
    {
        //Update chat window
        UpdateChatLog(packet.Data.GetString(3), packet.Data.GetString(1), packet.Data.GetString(2));
    }

    private void SendMessage()
    {
        //Send message to other player and update your own chat window
        if (messageInput.text != string.Empty)
        {
            using (RTData data = RTData.Get())
            {
                data.SetString(1, inputFieldText.GetComponent<Text>().text);
                // The parts are not zero-padded, so 09:05:07 is sent as "9.5.7".
                data.SetString(2, DateTime.Now.Hour.ToString() + "." + DateTime.Now.Minute.ToString() + "." + DateTime.Now.Second.ToString());
                data.SetString(3, network.playerName);
                gameSparksRTUnity.SendData((int)OpCodes.chatMessage, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[] { (int)ChatRTDataKeys.messageToPlayer, (int)ChatRTDataKeys.messageSendTime });
                UpdateChatLog("Me", inputFieldText.GetComponent<Text>().text, DateTime.Now.Hour.ToString() + "." + DateTime.Now.Minute.ToString() + "." + DateTime.Now.Second.ToString());
                // Cleared only after sending and logging, so the text read above is the one sent.
                messageInput.text = string.Empty;
            }
        }
        else
        {
            Debug.Log("No message to send....");
        }
        
    }

    public void ToggleChatWindow()
    {
        if(chatWindowsActive == false)
        {
            chatWindow.SetActive(true);
            chatWindowsActive = true;
            chatButton.transform.GetComponent<Text>().text = "Close Chat";
        }
        else
        {
            chatWindow.SetActive(false);
            chatWindowsActive = false;
            chatButton.transform.GetComponent<Text>().text = "Start Chat";
        }
    }

    private void UpdateChatLog(string _sender, string _message, string _date)
    {
        //Textlogic filling the chatlog with text, limited by elementsInChatLog
        chatLog.Enqueue("<b><color=black>" + _sender + "</color></b> (<i>" + _date + "</i>):  \n<color=white>" + _message + "</color>");

        // One dequeue per call keeps the queue at the limit: with 7, the eighth message pushes out
        // the first.
        if(chatLog.Count > elementsInChatLog)
        {
            chatLog.Dequeue();
        }

        // The text is rebuilt from scratch rather than appended to, so dropped messages also
        // disappear from the display.
        chatLogOutput.text = string.Empty;

        foreach (string chatMessage in chatLog.ToArray())
        {
            chatLogOutput.text += chatMessage + "\n";
        }

        // While the window is closed, a notification naming the opponent goes to the main text
        // animation instead.
        if (chatWindowsActive.Equals(false))
        {
            mainTextAnimation.pushText(network.opponentName + " just sent you a message");
        }

    }
}
