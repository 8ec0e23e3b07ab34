// Stand-in for Photon PUN in offline mode: views whose owner is this player unless the host marks
// them remote, RPCs that run the [PunRPC] method on this view's scripts, and streams that write
// values in order and read them back in the same order.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute
{
}

public class PhotonPlayer
{
    public bool IsLocal { get; internal set; } = true;
}

public struct PhotonMessageInfo
{
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public class PhotonView : Photon.MonoBehaviour
{
    public PhotonPlayer owner { get; } = new PhotonPlayer();

    /// <summary>Offline, every target is this client: the method runs here, now.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (var script in GetComponents<UnityEngine.MonoBehaviour>())
        {
            var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && method.IsDefined(typeof(PunRPC))) method.Invoke(script, parameters);
        }
    }
}

public class PhotonStream
{
    private readonly List<object> _data;
    private int _read;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        _data = new List<object>(incomingData ?? new object[0]);
    }

    public bool isWriting { get; private set; }

    public bool isReading { get { return !isWriting; } }

    public object[] ToArray() { return _data.ToArray(); }

    public void Serialize(ref bool value) { Pass(ref value); }

    public void Serialize(ref float value) { Pass(ref value); }

    public void Serialize(ref Vector3 value) { Pass(ref value); }

    public void Serialize(ref Quaternion value) { Pass(ref value); }

    private void Pass<T>(ref T value)
    {
        if (isWriting) _data.Add(value);
        else value = (T)_data[_read++];
    }
}
