/*
 * A network behaviour that syncs no state: OnSerialize writes nothing and returns false, and
 * OnDeserialize reads nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Finish : NetworkBehaviour {
    public  override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
