using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves along CurrentPath one segment at a time. CurrentPath[0] is the node just left or stopped
/// at and CurrentPath[1] is the node being walked to, so a path of length 1 means the player is
/// standing still.
/// </summary>
public class Player : MonoBehaviour
{
    public enum ePlayerState
    {
        IDLE,
        WALKING,
        INTERACTING
    }
    
    
    public float RotationSpeed = 10.0f;
    /// <summary>
    /// Keyed by attachment bone, so the player holds at most one item per bone. CanPickupItem
    /// checks this before AddItemToInventory, whose Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<ItemToCarry.AttachmentBones, ItemToCarry> ItemInventory;

    /// <summary> The Right hand attachment Bone</summary>
    public Transform rightHand;

    /// <summary> The Left hand attachment Bone</summary>
    public Transform leftHand;

    /// <summary> The back attachment Bone</summary>
    public Transform back;

    /// <summary> The head attachment Bone</summary>
    public Transform head;

    /// <summary> The battery belt attached to the player </summary>
    public GameObject batteryBelt;


    /// <summary>This is the walking speed of the header. It walks at this many feet per second</summary>
    public float walkSpeed = 1.5f;

    /// <summary> The current ForwardDirection we are walking/facing in </summary>
    private Vector3 WalkingForwardDirection = Vector3.forward;
    private Quaternion targetRotation;
    private bool bStoppedAtPoint = true;

    /// <summary> The animator for the player</summary>
    [HideInInspector]
    public Animator animator;

    /// <summary> The object we are interacting with and aligning to</summary>
    [HideInInspector]
    public GameObject InteractObject;

    /// <summary> The last node we stopped at </summary>
    [HideInInspector]
    public NavNode lastNodeStoppedAt;

    /// <summary> The next Nodes in our path, sorted by shortest distance</summary>
    public List<NavNode> CurrentPath = new List<NavNode>();
    private NavNode LastNodeTraversed = null;
    
    /// <summary> The reference to the world level the header spawned in</summary>
    [HideInInspector]
    public GameObject World;

    /// <summary> Bool if we are currently on a moving cart</summary>
    private bool isOnMovingCart;

    /// <summary> If we have finished the setup in the level <summary>
    /// Stop movement and disable to ensure no movement on level start
    private bool _isMovementDisabled = true;
    
    /// <summary> The minimum distance the player needs to be from an interact object before starting the rotate up.</summary>
    public float minInteractionDistance = 1.5f;

    /// <summary> Collider attached to head. We should disable this once we have started walking to prevent player/player collisions</summary>
    private Collider _headCollider;

    // Current state of the Player
    private ePlayerState PlayerState;

    /// <summary> Reference to the Node Path Traverser object that generates and sets up the path for the player to walk</summary>
    [HideInInspector]
    public NodePathTraverser NodePathTraverser;

	// Use this for initialization
	public void Awake ()
	{
        ItemInventory = new Dictionary<ItemToCarry.AttachmentBones, ItemToCarry>();
        animator = GetComponent<Animator>();

        SetPlayerState(ePlayerState.IDLE);

	    targetRotation = transform.rotation;

        // Needs the head bone assigned before Awake runs. The collider is switched off while
        // walking and back on when stopped.
        _headCollider = GetAttachementBone(ItemToCarry.AttachmentBones.Head).GetComponent<Collider>();
        
        // Turn off movement until the level has started
        SceneManager.Inst.onSceneLoadedTransitionComplete += EnableMovementOnLevelStart;
        
        // Enable user scene movement
        if (Debug.isDebugBuild && SceneManager.CurrentSceneLevelFileName == Application.loadedLevelName)
        {
            SceneManager.Inst.onSceneLoadedTransitionComplete -= EnableMovementOnLevelStart;
            _isMovementDisabled = false;
        }
	}
	
	// Update is called once per frame
	public void Update ()
	{
        ProcessPlayerState();
        // Runs after the state is processed, so a StopWalking in this frame clears the walking
        // flag in the same frame.
        animator.SetBool("isWalking", (PlayerState == ePlayerState.WALKING));
	}

    /// <summary>
    /// Returns the current state of the player
    /// </summary>
    public ePlayerState GetPlayerState()
    {
        return PlayerState;
    }

    /// <summary>
    /// Start the player moving on the new path NewPath. If this is already, the walker is at the node specified, the will do nothing,
    /// but still adjust WalkingForwardDirection. Do not add both the start and end node to the List.
    /// This function assumes the direction you wish to walk foward is NewNodes.Last()-NewNodes.First()
    /// </summary>
    public virtual void StartOnNewPath(List<NavNode> NewNodes)
    {
        if (NewNodes.Count > 0)
        {
            SetPlayerState(ePlayerState.WALKING);
            // The old path is recoloured before it is replaced. SetDebugDrawColor is empty, so
            // these calls currently have no effect.
            SetDebugDrawColor(CurrentPath, Color.blue, 0.03f);
            CurrentPath = NewNodes;
            SetDebugDrawColor(CurrentPath, Color.green, 0.08f);
            // Parenting to the start node makes the player follow that node if it moves.
            SetPlayerParent(CurrentPath[0].transform);
		}
	
        // Only a path with a second node gives a segment to walk. A one-node path leaves
        // bStoppedAtPoint unchanged.
        if (CurrentPath.Count > 1)
            bStoppedAtPoint = false;
        
    }

    private void SetDebugDrawColor(List<NavNode> CurrentPath, Color color, float size)
    {
    }

    /// <summary>
    /// Tries to make player move to node, returns true if it successfully pathed to this node. This may return true when there is no new path exists,
    /// but the player is not currently pathing anywhere.
    /// </summary>
    /// <param name="NewNode"></param>
    /// <returns></returns>
    public bool TryToMove(NavNode NewNode)
    {
        if (NewNode == null)
            return false;
        
        // No Path Exists
        if (CurrentPath.Count < 1)
        {
            // This should not happen, but it will in the editor. 
            Debug.Log("No path exists in player (this is odd), generating one");
            // Falls back to the node nearest the player, since an empty path gives no starting
            // node to route from.
            NavNode OldNode = NodePathTraverser.GetClosestNodeByWorldPoint(transform.position);
            CurrentPath.AddRange(NodePathTraverser.CheapestNodesForRoute(OldNode, NewNode));
        }
        else
        {
            List<NavNode> TempPath = new List<NavNode>();
            if (CurrentPath.Count > 1)
            {
                // Add the next node in the current path to the TempPath
                TempPath.Add(CurrentPath[0]);

                TempPath.AddRange(NodePathTraverser.CheapestNodesForRoute(CurrentPath[1], NewNode));
            }
            else
            {
                // If we are not walking, PlayerPath will be the node we stopped at.
                if (PlayerState != ePlayerState.WALKING)
                {
                    TempPath.AddRange(NodePathTraverser.CheapestNodesForRoute(CurrentPath[0], NewNode));
                }
                else
                {
                    // If we are walking, and we are just heading towards the last node. We need
                    // to get the next node the player will head towards.
                    NavNode OldNode = NodePathTraverser.GetClosestNodeByWorldPoint(transform.position);
                    TempPath.AddRange(NodePathTraverser.CheapestNodesForRoute(OldNode, NewNode));
                }
			}
	
            // There is a full path
			if (TempPath.Count > 1)
			{
			    StartOnNewPath(TempPath);
			    return true;
			}
			else if (TempPath.Count == 1 && CurrentPath[CurrentPath.Count-1] == NewNode)	// Player has requested to go to the last node in the path
			    return true;
			else if (NewNode == CurrentNodeStoppedAt())	// This runs on a manual setup scene
			    return true;
        }

        return false;
    }

    /// <summary>
    /// Runs each frame when the player is in the idle state
    /// </summary>
    private void ProcessIdle()
    {
        
    }

    

    /// <summary>
    /// Update the Player based on their current state
    /// </summary>
    private void ProcessPlayerState()
    {
        switch (PlayerState)
        {
            case ePlayerState.IDLE:
                ProcessIdle();
                break;
            
            case ePlayerState.WALKING:
                ProcessWalking();
				break;
                
            case ePlayerState.INTERACTING:
                ProcessInteracting();
                break;
        }
    }

    public bool CanMove()
    { 
        // With the cart off and movement enabled, IDLE and WALKING give true and INTERACTING
        // gives false.
        return !isOnMovingCart && !isMovementDisabled() && (PlayerState == ePlayerState.IDLE || PlayerState == ePlayerState.WALKING);
    }
    
    /// <summary> Enables movement for the player </summary>
    public void enableMovement()
    {
        _headCollider.enabled = true;
        SetPlayerState(ePlayerState.IDLE);
        _isMovementDisabled = false;
    }

    /// <summary> Disable movement for the player </summary>
    public void disableMovement()
    {
        _headCollider.enabled = false;
        // Setting INTERACTING stops path walking. The coroutine below restores IDLE once the
        // interaction animation leaves its "Interacting" tagged state.
        SetPlayerState(ePlayerState.INTERACTING);
        _isMovementDisabled = true;
        StartCoroutine(WaitForInteraction());
    }

    /// <summary> Sets if the player is on a moving cart </summary>
    public void SetOnMovingCart(bool onMovingCart)
    {
        isOnMovingCart = onMovingCart;
    }

   
    /// <summary>Returns if the player's walking movement is disabled </summary>
    public bool isMovementDisabled()
    {
        return _isMovementDisabled;
    }

    /// <summary> Enables movement when the scene loads</summary>
    private void EnableMovementOnLevelStart()
    {
        _isMovementDisabled = false;
        // Remove this event from the delegate so this function no longer processes.
        SceneManager.Inst.onSceneLoadedTransitionComplete -= EnableMovementOnLevelStart;
    }

    /// <summary>
    /// Returns true if the player can pickup the item
    /// </summary>
    public bool CanPickupItem(ItemToCarry item)
    {
        if (!ItemInventory.ContainsKey(item.attachToBone) && item.canPickupItem)
            return true;

        return false;
    }

    public void ActivateBelt()
    {
        batteryBelt.SetActive(true);
    }

    public void DeactivateBelt()
    {
        batteryBelt.SetActive(false);
    }


    /// <summary>
    /// Runs when the item is triggered to be pickup
    /// </summary>
    public void TriggerItemPickup(ItemToCarry item)
    {
        AddItemToInventory(item);
        item.OnTriggerPickup(this);

        // Check if we have a pickup animation
        if (item.pickupAnimTriggerName != string.Empty)
            animator.SetTrigger(item.pickupAnimTriggerName);
        else // Attach the item to the correct bone
            AttachItemToCarryBone();
    }

    /// <summary>
    /// Runs when an item should be placed
    /// </summary>
    public void TriggerItemPlacement(ItemToCarry item)
    {
        item.OnTriggerPlacement(this);

        if (item.placeAnimTriggerName != string.Empty)
            animator.SetTrigger(item.placeAnimTriggerName);
        else
            AttachItemToHolder();
    }

    /// <summary>
    /// Gets the an item of the specified type from the players inventory
    /// </summary>
    public ItemToCarry GetItemOfType(ItemToCarry.ItemType PickupItemType)
    {
        // Returns the first match in dictionary order, so if two carried items share a type, which
        // one comes back is not fixed.
        foreach(KeyValuePair<ItemToCarry.AttachmentBones, ItemToCarry> itemPair in ItemInventory)
        {
            if (itemPair.Value.GetItemType() == PickupItemType)
                return itemPair.Value;
        }

        return null;
    }

    /// <summary>
    /// Adds the item type to the inventory
    /// </summary>
    public void AddItemToInventory(ItemToCarry item)
    {
        // Throws if an item is already held on the same bone.
        ItemInventory.Add(item.attachToBone, item);
    }

    /// <summary>
    /// Removes the item from the player's inventory
    /// </summary>
    /// <param name="item"></param>
    public void RemoveItemFromInventory(ItemToCarry item)
    {
        ItemInventory.Remove(item.attachToBone);
    }

    /// <summary>
    /// Returns the bone attached to the player rig for the requested bone type
    /// </summary>
    public Transform GetAttachementBone(ItemToCarry.AttachmentBones attachmentBone)
    {
        Transform attachBone = null;
        switch (attachmentBone)
        {
            case ItemToCarry.AttachmentBones.LeftHand:
                attachBone = leftHand;
                break;

            case ItemToCarry.AttachmentBones.RightHand:
                attachBone = rightHand;
                break;

            case ItemToCarry.AttachmentBones.Back:
                attachBone = back;
                break;

            case ItemToCarry.AttachmentBones.Head:
                attachBone = head;
                break;
        }

        return attachBone;
    }

    /// <summary>
    /// Gives an item to a player 
    /// </summary>
    public void GiveItem(ItemToCarry InNewItem)
    {
        // Add this item to Player Inventory
        AddItemToInventory(InNewItem);

        // Attach the item to the character
        AttachItemToCarryBone(InNewItem);
    }
    
    /// <summary>
    /// Called in Player.animation when the item is raised right before the player says "all clean"
    /// </summary>
    public void AttachItemToCarryBone()
    {
        ItemHolder CurrentHolder = GetCurrentNodeItemHolder();
        if (CurrentHolder != null)
        {
            // Clears the holder before attaching, so the holder and the player never both
            // reference the item.
            ItemToCarry InItem = CurrentHolder.Item;
            CurrentHolder.Item = null;
            AttachItemToCarryBone(InItem);
        }
    }

    /// <summary>
    /// Attach's this item to this player's holding bone. This function assumes the item is being picked up already in your inventory
    /// </summary>
    public void AttachItemToCarryBone(ItemToCarry item)
    {
        item.isAttachedToPlayer = true;

        item.transform.parent = GetAttachementBone(item.attachToBone);
        item.LoadHeldDefaultTransform();
        item.OnAttachItemToPlayer(this);

        SetAnimatorHoldingBool(item.holdingType, true);
    }

    /// <summary>
    /// Gets the ItemHolder on the Node Player is currently at
    /// </summary>
    private ItemHolder GetCurrentNodeItemHolder()
    {
        // Throws when CurrentPath is empty, because CurrentNodeStoppedAt then returns null.
        return CurrentNodeStoppedAt().GetComponent<ItemHolder>();
    }

    /// <summary>
    /// This sets up the player for placing the item at their feet and called in the
    /// player's place animation.
    /// </summary>
    public void AttachItemToHolder()
    {
        ItemHolder Holder = GetCurrentNodeItemHolder();
        // Holder is dereferenced here before the null check below, so the current node must have
        // an ItemHolder.
        ItemToCarry item = GetItemOfType(Holder.PickupItemType);
        
        if (Holder != null)
            Holder.PlaceItem(item);

        // The item will not be attached to the player anymore so remove it from inventorys
        RemoveItemFromInventory(item);

        SetAnimatorHoldingBool(item.holdingType, false);

        // Placing the item on a UseItemNode is the player using it there.
        UseItemNode useItemNode = CurrentNodeStoppedAt() as UseItemNode;
        if (useItemNode != null)
        {
            useItemNode.CurrentItem = item;
            useItemNode.PlayerUsedItem(this);
        }
    }

    /// <summary>
    /// Sets the IsCarrying bool in the animator to true or false, depending on the holdingType
    /// </summary>
    private void SetAnimatorHoldingBool(ItemToCarry.HoldingType holdingType, bool enable)
    {
        switch (holdingType)
        {
            case ItemToCarry.HoldingType.OneHanded:
                animator.SetBool("IsCarrying1Hander", enable);
                break;

            case ItemToCarry.HoldingType.TwoHanded:
                animator.SetBool("IsCarrying2Hander", enable);
                break;
        }
    }

    /// <summary>
    /// Sets this player position to NewPos
    /// </summary>
    public void SetPlayerPosition(Vector3 NewPos, Vector3 NewForwardDir)
    {
        transform.position = NewPos;

        WalkingForwardDirection = NewForwardDir;
        SetTargetRotation(WalkingForwardDirection);
    }

    /// <summary>
    /// Sets the InteractObject
    /// </summary>
    /// <param name="InInteractObject"></param>
    public void SetInteractObject(GameObject InInteractObject)
    {
        InteractObject = InInteractObject;

        RotateToInteractObject();
    }

    private void SetTargetRotation(Vector3 TargetDirection)
    {
        // Up is taken as the direction from the World origin to the player, as on a sphere. The
        // two cross products remove the part of TargetDirection along that up, which keeps the
        // player standing upright on the surface.
        Vector3 localUp = transform.position - World.transform.position;

        Vector3 right = Vector3.Cross(localUp, TargetDirection);
        Vector3 forward = Vector3.Cross(right, localUp);
        // Fails to give a useful rotation when TargetDirection is parallel to localUp, because the
        // cross products are then zero.
        targetRotation = Quaternion.LookRotation(forward, localUp);
    }

    /// <summary>
    /// Turns the player to face the interaction object. Assumes you will use the hand attach
    /// </summary>
    private void RotateToInteractObject()
    {
        if (InteractObject != null)
        {
            // Transform forward direction in world space to the planets world space.
            Vector3 objectDir = InteractObject.transform.position - transform.position;

            if (objectDir != Vector3.zero)
            {
                SetTargetRotation(objectDir);

                SlerpRotationToTarget();
            }
        }
    }

    /// <summary>
    /// Runs when the player is in the interacting state
    /// </summary>
    private void ProcessInteracting()
    {
        RotateToInteractObject();
    }

    /// <summary>
    /// Waits until the player is not in the Interacting state to enable movement again. Should be called after the animation is first played and the Animator.IsIntransition(0) returns true.
    /// </summary>
    private IEnumerator WaitForInteraction()
    {
        // Wait until transition out of the triggering animation has completed
        while (animator.IsInTransition(0))
        {
            yield return null;
        }
        
        // Wait until the interaction animation has finished

        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        while (stateInfo.IsTag("Interacting"))
        {
            yield return null;
            stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        }

        // Animation has finished continue
        enableMovement();
    }

    /// <summary>
    /// Sets the current player state the NewPlayerState
    /// </summary>
    private void SetPlayerState(ePlayerState InPlayerState)
    {
        PlayerState = InPlayerState;
    }

    /// <summary>
    /// Routes player towards a new path towards the tap position.
    /// </summary>
    public void AttemptToNavigateTo(Vector3 WorldPosition)
    {
        AttemptToNavigateTo(WorldPosition, null);
    }
    /// <summary>
    /// Routes Player towards a new path to match Node. If new Node is null, it will just get
    /// the closet node towards the position.
    /// </summary>
    public void AttemptToNavigateTo(Vector3 TapPosition, NavNode Node)
    {
        if (CanMove())
        {
            NavNode NodeToNavigateTo;
            
            if (Node != null)
            {
                NodeToNavigateTo = Node;
                // Records the tap against the given node. CheckInteractionDistance later compares
                // NodePathTraverser's LastClosestHitPoint with its LastDestinationNode.
                NodePathTraverser.SetLastNodePoint(NodeToNavigateTo, TapPosition  );
            }
            else
                NodeToNavigateTo = NodePathTraverser.GetClosestNodeByWorldPoint(TapPosition);

            bool Pathing = TryToMove(NodeToNavigateTo);
            LevelManager.Inst.SpawnTapPing(TapPosition, Pathing);

            // If we tapped near an interactible object
            if (CheckInteractionDistance()) 
                CheckForInteractionNode(); 
        }
    }

    /// <summary>
    /// Executes the player stop walking logic
    /// </summary>
    void StopWalking()
    {
        SetPlayerState(ePlayerState.IDLE);
        bStoppedAtPoint = true;
        CheckForInteractionNode();
        _headCollider.enabled = true;

        // Turn off the traversing state for the nodes
        if (LastNodeTraversed != null)
        {
            LastNodeTraversed.isBeingTraversed = false;
            CurrentNodeStoppedAt().isBeingTraversed = false;
        }
        
    }

    

    /// <summary>
    /// Returns the Node the player most recently stopped at
    /// </summary>
    public NavNode CurrentNodeStoppedAt()
    {
        return CurrentPath.Count > 0 ? CurrentPath[0] : null;
    }

    /// <summary>
    /// Gradually changes the rotation of the header to head towards the target rotation
    /// </summary>
    private void SlerpRotationToTarget()
    {
        // Calculate our rotation vars
        float StepAmount = (RotationSpeed * Time.deltaTime);

        // Slerp with a t of RotationSpeed * deltaTime eases in, closing a fixed fraction of the
        // remaining angle each frame. At 10 and 60 fps, about 17% of the angle is covered per
        // frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, StepAmount);
    }
    
    /// <summary>
    /// Gets walk speed while considering the left control key
    /// </summary>
    private float GetWalkSpeed()
    {
        // Holding LeftControl walks at ten times walkSpeed, so 1.5 becomes 15 units per second.
        if (Input.GetKey(KeyCode.LeftControl))
            return walkSpeed * 10.0f;
        else
            return walkSpeed;
    }

    /// <summary>
    /// Handles player walking state.
    /// </summary>
    void ProcessWalking()
    {
        // Stays off while walking so walking players do not collide with each other.
        _headCollider.enabled = false;
        
        if (LevelManager.isGamePaused())
            return;

        float MoveStepAmount = (GetWalkSpeed() * Time.deltaTime);

        SetTargetRotation(WalkingForwardDirection);
        SlerpRotationToTarget();

        if (CurrentPath.Count > 1)  // minimum 2 boundary, there is a node to walk to
        {
            SetNodeTraversingState();

            float distanceBetweenNodes, distanceWalked, percentageMoved;
            ProcessWalk_PositionPlayerInPathSegment(MoveStepAmount, out distanceBetweenNodes, out distanceWalked, out percentageMoved);

            // Steps past the end of the segment carry over into the next segment rather than
            // stopping at the node.
            if (distanceWalked + MoveStepAmount >= distanceBetweenNodes)
            {
                ProcessWalk_AdvancePlayerPath(MoveStepAmount, out percentageMoved, out distanceWalked, out distanceBetweenNodes);
            }


            if (CurrentPath.Count > 1)
            {
                WalkingForwardDirection = (CurrentPath[1].transform.position - CurrentPath[0].transform.position);
                transform.position = Vector3.Lerp(CurrentPath[0].transform.position, CurrentPath[1].transform.position, percentageMoved);
            }
            else // We are at the stopping point
            {
                transform.position = CurrentPath[0].transform.position;
                StopWalking();
            }
        }
        else if (!bStoppedAtPoint && PlayerState != ePlayerState.WALKING) // we are between the last node in the path and our stopping point
        {
                // fixes case when the stopping point is not the last node, but instead between the first and last node in the last path.
                float percentageMoved = MoveStepAmount / (CurrentPath[0].transform.position - transform.position).magnitude;

                // Right now player looks at last node on his path, but this might change depending on the stopping node, so let's get the vector between the player and the previously walked node for now
                WalkingForwardDirection = (CurrentPath[0].transform.position - transform.position);

                transform.position = Vector3.Lerp(transform.position, CurrentPath[0].transform.position, percentageMoved);
        }
        else  // We should not be walking, let's stop 
        {
            StopWalking();
        }
    }

    /// <summary>
    /// Returns true if the last Travelled Node is qualified as an interactable
    /// </summary>
    private bool CheckInteractionDistance()
    {
        NavNode DestinationNode = NodePathTraverser.LastDestinationNode;

        if (DestinationNode == null)
            return false;

        // Interaction only counts when the tap hit lies within minInteractionDistance of the
        // destination node. With the default 1.5, a hit 1.2 away qualifies.
        if ((DestinationNode.transform.position - NodePathTraverser.LastClosestHitPoint).magnitude < minInteractionDistance)
            return true;

        return false;
    }

    /// <summary>
    /// Runs when the player has walked to a node if the node has a node interaction
    /// </summary>
    private void CheckForInteractionNode()
    {
        NavNode CurrentNode = CurrentNodeStoppedAt();

        // Fires only when the player is idle on the node that was last chosen as the destination,
        // so passing through nodes on the way triggers nothing.
        if (CurrentNode != null && CurrentNode == NodePathTraverser.LastDestinationNode && (PlayerState == ePlayerState.IDLE))
        {
            CurrentNode.PlayerOnNode(this);
            SetPlayerParent(CurrentNode.transform);

            ItemHolder itemHolder = GetCurrentNodeItemHolder();
            if (itemHolder != null)
            {
                itemHolder.StartItemInteract(this);
            }

            // Call OnPlayerLeave if the lastNodeStoppedAt did not hit
            if (lastNodeStoppedAt != null)
                lastNodeStoppedAt.PlayerLeftNode(this);

            lastNodeStoppedAt = CurrentNodeStoppedAt();
        }
    }

    /// <summary>
    /// Sets the distance of the current segment, how far the character has walked so far, and the percent walked to get to the current segment the player is standing on
    /// </summary>
    void ProcessWalk_PositionPlayerInPathSegment(float distWalk, out float PathSegmentDist, out float distTraveled, out float movedPercent)
    {
        PathSegmentDist = (CurrentPath[1].transform.position - CurrentPath[0].transform.position).magnitude;
        distTraveled = (transform.position - CurrentPath[0].transform.position).magnitude;

        // Gives the fraction of the segment covered after this step. On a 4-long segment with 1
        // walked and a 0.5 step, this is 0.375, and values of 1 or more trigger advancing.
        movedPercent = (distTraveled + distWalk) / PathSegmentDist;
    }

    void SetPlayerParent(Transform parent)
    {
        transform.parent = parent;
    }

    /// <summary>
    /// Advances the player down the nodepath by getting the next node in the path. It will update the players position to the next path segment with the percentage moved.
    /// This function runs by the distance traveled to the current node the player is standing on
    /// </summary>
    private void ProcessWalk_AdvancePlayerPath(float distanceThisTick, out float movedPercentage, out float pathTraveled, out float BetweenNodePathDist)
    {
        movedPercentage = 0.0f; pathTraveled = 0.0f;

        // Overshoot is the step minus the distance left to the next node. A 0.5 step with 0.2 left
        // carries 0.3 into the new segment.
        float OldPathSize = (CurrentPath[1].transform.position - transform.position).magnitude;
        float stepTraveled = (distanceThisTick - OldPathSize);

        NodePathTraverser.OnNewNode(CurrentPath[0]);
        CurrentPath[0].SetDebugDisplay(Color.blue, 0.03f);
        LastNodeTraversed = CurrentPath[0];
        CurrentPath.RemoveAt(0);
        
        
        SetPlayerParent(CurrentPath[0].transform);

        // If the node after next can no longer be navigated, the path is cut down to the current
        // and next nodes, so the player stops there.
        if (CurrentPath.Count > 1 && !CurrentPath[1].CanNavigate()) // Check if path has been updated
        {
            SetDebugDrawColor(CurrentPath, Color.blue, 0.03f);
            CurrentPath.RemoveRange(1, CurrentPath.Count-1);
            SetDebugDrawColor(CurrentPath, Color.green, 0.08f);
        }

        // If we are not at the last node, for any node(The last node is the one we are currently standing on)
        if (CurrentPath.Count > 1) 
        {
            // node[0] is the last node we just traversed, we now have to re-calc when we need to start walking towards the next node
            BetweenNodePathDist = (CurrentPath[1].transform.position - CurrentPath[0].transform.position).magnitude;
            movedPercentage = stepTraveled / BetweenNodePathDist ;
        }
        else // This is the last node
        {
            BetweenNodePathDist = 0.0f;
        }
    }

    /// <summary>
    /// Sets the traversing state for the nodes, and turns off the last node's state.
    /// </summary>
    void SetNodeTraversingState()
    {
        if (LastNodeTraversed != null)
        {
            LastNodeTraversed.isBeingTraversed = false;
        }

        // Marks at most the current node and the next two as being traversed.
        for (int i = 0; i < Mathf.Clamp(CurrentPath.Count, 0, 3); i++)
        {
            CurrentPath[i].isBeingTraversed = true;
        }
    }

    /// <summary>
    /// Trims the path from the removed node onward. Index 0 (current node) and index 1 (node being
    /// walked to) are never cut, so the segment under way always finishes.
    /// </summary>
    public void OnDynamicNodeRemoved(NavNode navNode)
    {
        int nodeIndex = CurrentPath.IndexOf(navNode);
        // There is a nodePath to be invalidated
        if (nodeIndex > 0 && navNode != CurrentPath[1])
        {
            SetDebugDrawColor(CurrentPath, Color.blue, 0.03f);

            // Update traversing state for nodes
            for (int i = nodeIndex; i < CurrentPath.Count; i++)
            {
                CurrentPath[i].isBeingTraversed = false;
            }

            CurrentPath.RemoveRange(nodeIndex, CurrentPath.Count - nodeIndex);

            SetDebugDrawColor(CurrentPath, Color.green, 0.08f);
        }
    }

}
