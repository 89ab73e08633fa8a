using UnityEngine;

/// <summary>
/// Unity sends trigger messages only when a Rigidbody is involved, so both components are forced
/// onto every link object.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class DynamicLink : MonoBehaviour
{
    public Component ConnectableObject;

    private IConnectable _Connectable;

    public IConnectable Connectable
    {
        get { return _Connectable; }
    }

    public bool AddConnections = true;

    public virtual void Start()
    {
        // The cast gives null when the assigned component does not implement IConnectable; that
        // case is logged.
        _Connectable = ConnectableObject as IConnectable;
        if (_Connectable == null)
        {
            Debug.LogError("Does not implement the IConnectable interface or has not been assigned", this);
        }
    }

    private void OnTriggerEnter(Collider Other)
    {
        // Looks up the link on the other collider or its parents, so a child collider still
        // resolves to its owning link.
        DynamicLink OtherLink = Other.GetComponentInParent<DynamicLink>();
        if (CheckCollision(_Connectable, OtherLink))
        {
            // Both objects get this callback for the same contact; checking Contains first skips
            // the pair once this side already holds the link.
            if (!_Connectable.Contains(OtherLink.Connectable))
            {
                // Each side's own flag decides whether it stores the link, so a connection can be
                // one-way.
                if (AddConnections)
                {
                    _Connectable.AddConnection(OtherLink.Connectable);
                }

                if (OtherLink.AddConnections)
                {
                    OtherLink.Connectable.AddConnection(_Connectable);
                }
            }
        }
    }

    private void OnTriggerExit(Collider Other)
    {
        DynamicLink OtherLink = Other.GetComponentInParent<DynamicLink>();
        if (CheckCollision(_Connectable, OtherLink))
        {
            // Removes links held in either direction, so one-way links go too.
            if (_Connectable.Contains(OtherLink.Connectable) || OtherLink.Connectable.Contains(_Connectable))
            {
                _Connectable.RemoveConnection(OtherLink.Connectable);
                OtherLink.Connectable.RemoveConnection(_Connectable);

                // Tells the player only about the other side, and only when it is a NavNode.
                NotifyPlayerOfRemovedNode(OtherLink.Connectable);
            }
        }
    }

    private void NotifyPlayerOfRemovedNode(IConnectable Connectable)
    {
        NavNode NodeStepOffOf = Connectable as NavNode;
        if (NodeStepOffOf != null)
        {
            LevelManager.Inst.PlayerInst.OnDynamicNodeRemoved(NodeStepOffOf);
        }
    }

    private bool CheckCollision(IConnectable Link, DynamicLink OtherLink)
    {
        // We don't want to check collision against ourselves
        if (OtherLink != null && gameObject != OtherLink.gameObject)
        {
            // Types must match exactly or by inheritance in either direction. A NavNode and a
            // DoorNode link up, but a DoorNode and a FanNode do not, since neither derives from
            // the other.
            if (OtherLink.Connectable.GetType() == Link.GetType() ||
                _Connectable.GetType().IsSubclassOf(OtherLink.Connectable.GetType()) ||
                OtherLink.Connectable.GetType().IsSubclassOf(_Connectable.GetType()))
            {
                return true;
            }

        }

        return false;
    }
}
