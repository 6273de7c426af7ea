/*
 * Keeps the list of pending friend events and shows only its head in the challenge view. The
 * head's status is polled through RepeativeGetFriendEventStatusApiCaller. A cancel or expire drops
 * the head and re-runs UpdateFriendEvents on the rest. Accept and reject send the answer through
 * AnswerFriendEventLoader, and a successful reply replaces the whole list. Each frame the view
 * slides toward a y position chosen by viewType.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class FriendEventViewManager : MonoBehaviour
{
    public FriendChallengeView challengeView;
    public bool challengeViewShown;

    public int shownY;
    public float speed;

    public ViewType viewType = ViewType.None;

    public enum ViewType
    {
        None,
        Challenge
    }

    public List<FriendEvent> friendEvents;

    void OnEnable()
    {
        challengeView.manager = this;
    }

    /// <summary>
    /// The target y depends only on viewType: shownY for Challenge, 0 otherwise. Both
    /// challengeViewShown branches move toward the same targets. Speed is in units per second, so
    /// with speed 600 at 60 fps the view moves 10 units per frame. Rising from 0 to a shownY of 120
    /// takes 12 frames.
    /// </summary>
    void Update()
    {
        Vector3 hiddenPos = new Vector3();
        Vector3 shownPos = new Vector3();
        Vector3 nonePos = new Vector3();
        if (challengeViewShown)
        {
            if (viewType == ViewType.Challenge)
            {
                shownPos = challengeView.transform.localPosition;
                shownPos.y = Mathf.MoveTowards(shownPos.y, shownY, Time.deltaTime * speed);
                challengeView.transform.localPosition = shownPos;
            }
            else
            {
                nonePos = challengeView.transform.localPosition;
                nonePos.y = Mathf.MoveTowards(nonePos.y, 0f, Time.deltaTime * speed);
                challengeView.transform.localPosition = nonePos;
            }
        }
        else
        {
            if (viewType == ViewType.Challenge)
            {
                shownPos = challengeView.transform.localPosition;
                shownPos.y = Mathf.MoveTowards(shownPos.y, shownY, Time.deltaTime * speed);
                challengeView.transform.localPosition = shownPos;
            }
            else
            {
                hiddenPos = challengeView.transform.localPosition;
                hiddenPos.y = Mathf.MoveTowards(hiddenPos.y, 0f, Time.deltaTime * speed);
                challengeView.transform.localPosition = hiddenPos;
            }
        }
    }

    /// <summary>
    /// An empty list stops polling and hides the view. A non-empty list polls its first event.
    /// </summary>
    public void UpdateFriendEvents(List<FriendEvent> friendEvents)
    {
        SkyLogger.Log("Friend Events Count : " + friendEvents.Count);

        this.friendEvents = friendEvents;
        if (friendEvents.Count > 0)
        {
            FriendEvent friendEvent = friendEvents[0];
            // Only CHALLENGE events are loaded into the view. For any other type the status is
            // still polled, but viewType and the view are left as they were.
            if (friendEvent.type.Equals("CHALLENGE"))
            {
                challengeView.SetFriendEvent(friendEvent);
                viewType = ViewType.Challenge;
            }

            RepeativeGetFriendEventStatusApiCaller apiCaller = GetComponent<RepeativeGetFriendEventStatusApiCaller>();
            // Handlers are added on every call and never removed, so after several updates one
            // cancel or expire runs every handler registered so far; those whose event is no
            // longer the head of the current list return at once.
            System.Func<bool> isCurrentHead = () => ReferenceEquals(this.friendEvents, friendEvents)
                && friendEvents.Count > 0 && ReferenceEquals(friendEvents[0], friendEvent);
            apiCaller.onCancel += () =>
            {
                if (!isCurrentHead()) return;
                // This removes from the same list object that this.friendEvents holds. The
                // recursive call then shows and polls the new head and registers handlers for it.
                friendEvents.RemoveAt(0);
                // Set before the recursive call, so that call may set the Challenge type for the
                // next event.
                viewType = ViewType.None;
                UpdateFriendEvents(friendEvents);
            };
            apiCaller.onExpire += () =>
            {
                if (!isCurrentHead()) return;
                friendEvents.RemoveAt(0);
                viewType = ViewType.None;
                UpdateFriendEvents(friendEvents);
            };

            // Polling is restarted for the current head's id on each non-empty update.
            apiCaller.StartCalling(friendEvent.id);
        }
        else
        {
            GetComponent<RepeativeGetFriendEventStatusApiCaller>().StopCalling();
            viewType = ViewType.None;
        }
    }

    /// <summary>
    /// The view is hidden at once, before the server replies. On success,
    /// OnAnswerFriendEventSuccess rebuilds the list.
    /// </summary>
    public void AcceptFriendEvent(FriendEvent fEvent)
    {
        viewType = ViewType.None;
        GetComponent<AnswerFriendEventLoader>().StartLoading(
            GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
            fEvent.id, "ACCEPT",
            OnAnswerFriendEventSuccess,
            null, null);
    }

    public void RejectFriendEvent(FriendEvent fEvent)
    {
        viewType = ViewType.None;
        GetComponent<AnswerFriendEventLoader>().StartLoading(
            GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
            fEvent.id, "REJECT",
            OnAnswerFriendEventSuccess,
            null, null);
    }

    public void OnAnswerFriendEventSuccess(List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, Dialog dialogReference)
    {
        List<Friend> updatedFriends = new List<Friend>();
        foreach (JSONNode jsonNode in friendJsons)
        {
            Friend friend = Friend.CreateFromJson(jsonNode);
            updatedFriends.Add(friend);
        }

        // The server's event list replaces the local list entirely. Events missing from the reply
        // are dropped, and the first remaining one becomes the shown head.
        List<FriendEvent> updatedFriendEvents= new List<FriendEvent>();
        foreach (JSONNode jsonNode in friendEventJsons)
        {
            FriendEvent fEvent = FriendEvent.CreateFromJson(jsonNode);
            updatedFriendEvents.Add(fEvent);
        }

        UpdateFriendEvents(updatedFriendEvents);
    }
}
