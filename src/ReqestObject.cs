/*
 * Bundles a request's address, command, payload and completion callback together.
 */
using UnityEngine;
using JsonFx.Json;
using PandoraBox;

public class ReqestObject {
    public string url;
    public string cmd;
    public object data;
    public RequestComplete reqComplete;
}
