using UnityEngine;
using UnityEngine.Networking;

public class Finish : NetworkBehaviour {
    private void UNetVersion()
    {
    }
    /// <summary>
    /// Writes nothing and returns false, so no state is synced.
    /// </summary>
    public  override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool objectWritten = false;
        return objectWritten;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
