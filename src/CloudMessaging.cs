/*
 * Init subscribes two handlers to the static FirebaseMessaging token and message events, and each
 * further Init call adds another subscription to both.
 */
using UnityEngine;
using Firebase.Messaging;

public class CloudMessaging : BaseThirdParty
{
    public override void Init()
    {
       FirebaseMessaging.TokenReceived += FirebaseMessaging_TokenReceived;
       FirebaseMessaging.MessageReceived += FirebaseMessaging_MessageReceived;
    }

    private void FirebaseMessaging_MessageReceived(object sender, MessageReceivedEventArgs e)
    {
        
    }

    private void FirebaseMessaging_TokenReceived(object sender, TokenReceivedEventArgs e)
    {
       
    }
}
