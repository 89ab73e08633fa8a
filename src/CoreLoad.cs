/*
 * Base for loadable pieces that report back through two optional callbacks. By default, unloading
 * destroys the piece and notifies the destroy callback before the GameObject is destroyed.
 * Subclasses raise the load-complete callback themselves.
 */
using UnityEngine;

public class CoreLoad : MonoBehaviour {

	public delegate void CoreLoadEvent(CoreLoad loader);

	public CoreLoadEvent onCoreDestoryAction;
	public CoreLoadEvent onCoreLoadActionComplete;

	public virtual void LoadAction() {

	}

	public virtual void UnloadAction() { 

		DestroyAction();
	}

	public virtual void LevelWinAction() {

	}

	public virtual void DestroyAction() { 

		dispatchDestoryEvent();
		Destroy(gameObject);
	}


	protected void dispatchDestoryEvent() { 
		if (onCoreDestoryAction != null) {
			onCoreDestoryAction( this );	
		}
	}

	protected void dispatchLoadActionCompleteEvent() { 
		if (onCoreLoadActionComplete != null) {
			onCoreLoadActionComplete( this );
		}
	}

}
