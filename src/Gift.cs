/*
 * Drives a gift button on a friend's row. The id Text holds a Facebook user id, and hover, send
 * and the button lift are skipped when it matches the signed-in user. SendGift sends a Facebook
 * app request to that id, and a successful reply disables the button and shows "Sent!".
 */
using UnityEngine;
using UnityEngine.UI;
public class Gift : MonoBehaviour {

    public GameObject BUTTON;
    public GameObject id;
    public GameObject btn_text;
    private string FBID;
    private Vector3 origin;
    private string tweenName;

    // Use this for initialization
    void Start()
    {
        origin = BUTTON.transform.localPosition;
        FBID = FB.UserId;
    }
   
    /// <summary>
    /// A random tween name lets OnMouseExit stop only this button's lift.
    /// </summary>
    void OnMouseEnter()
    {
        if (id.GetComponentInChildren<Text>().text != FBID)
        {
            tweenName = Random.value.ToString();
            iTween.MoveBy(BUTTON, iTween.Hash("time", 0.4f, "name", tweenName, "amount", new Vector3(0, 0.52f, 0)));
        }
    }
    void OnMouseExit()
    {
        if (id.GetComponentInChildren<Text>().text != FBID)
        {
            iTween.StopByName(tweenName);
            // The button snaps back to the position saved in Start, so repeated hovers do not
            // drift.
            BUTTON.transform.localPosition = origin;
        }
    }
    public void SendGift()
    {
        if (id.GetComponentInChildren<Text>().text != FBID)
        {
            FB.AppRequest(
                "Take this gift for All-in Slots club and come play with me!",  // Message
                new string[] { id.GetComponentInChildren<Text>().text },        // To
                null,   // Filters
                null,  // Excluded ids
                null,   // Max recipients
                "Gift",     // Custom Data
                "Take this gift for All-In Slots club!", // Title
                LogCallback // Callback
            );
        }
    }
    void LogCallback(FBResult result)
    {
        // On error the button stays usable, so the gift can be sent again.
        if (result.Error != null)
        {
            return;
        }
        BUTTON.GetComponentInChildren<Button>().interactable = false;
        btn_text.GetComponentInChildren<Text>().text = "Sent!";
    }
}
