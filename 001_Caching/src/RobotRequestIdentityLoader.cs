/*
 * Requests a server response through the SignedLoader base and passes its outcome to a pair of
 * callbacks the caller supplies. StartLoading stores the listeners before starting the base load,
 * so they are in place when a response arrives. A response whose success flag is false, or a
 * loader error, goes to the failure listener. Otherwise the player object, arena ticket id and
 * list of play entries go to the success listener. Both listeners are cleared after every outcome,
 * so each call serves a single request.
 */
using System.Collections.Generic;
using SimpleJSON;

public class RobotRequestIdentityLoader : SignedLoader
{
    public RobotRequestIdentityLoader.SuccessListener successListener;

    public RobotRequestIdentityLoader.FailureListener failureListener;

    public void StartLoading(RobotRequestIdentityLoader.SuccessListener successListener, RobotRequestIdentityLoader.FailureListener failureListener)
    {
        this.successListener = successListener;
        this.failureListener = failureListener;
        this.StartLoading();
    }

    protected override string GetApiPath()
    {
        // The path is not a literal: it comes from a byte array through the EncryptedStringValue
        // conversion.
        return (EncryptedStringValue)new byte[]
        {
            238,
            229,
            254
        };
    }

    public override void FillParamJson(JSONNode paramJson)
    {
        base.FillParamJson(paramJson);
    }

    protected override void OnJsonLoaded(JSONNode json)
    {
        if (!json["success"].AsBool)
        {
            if (this.failureListener != null)
            {
                ApiFailure apiFailure = ApiFailure.CreateFromJson(json);
                this.failureListener.Invoke(apiFailure);
            }
            this.successListener = null;
            this.failureListener = null;
            return;
        }
        if (this.successListener != null)
        {
            JSONNode asObject = json["player_json"].AsObject;
            int arenaTicketId = json["arena_ticket_id"].AsInt;
            JSONArray asArray = json["play_jsons"].AsArray;
            List<JSONNode> list = new List<JSONNode>();
            // When play_jsons is absent, the success listener still gets a list, but it is empty,
            // never null.
            if (asArray != null)
            {
                for (int i = 0; i < asArray.Count; i++)
                {
                    list.Add(asArray[i]);
                }
            }
            this.successListener.Invoke(asObject, arenaTicketId, list);
        }
        this.successListener = null;
        this.failureListener = null;
    }

    protected override void OnLoaderError(ApiFailure failure)
    {
        if (this.failureListener != null)
        {
            this.failureListener.Invoke(failure);
        }
        this.successListener = null;
        this.failureListener = null;
    }

    public delegate void FailureListener(ApiFailure failure);

    public delegate void SuccessListener(JSONNode playerJson, int arenaTicketId, List<JSONNode> playJsons);
}
