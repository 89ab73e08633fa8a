/*
 * Moves a car by dragging it with the first finger. A drag start begins movement, each drag update
 * projects the touch ray onto the path, and the drag end stops movement. Commands go to the car
 * only while it is powered. The drag state is kept anyway, so power changes during a drag start or
 * stop the car.
 */
using UnityEngine;

public class DragCarController : CarController
{
	private bool bDragging = false;
	bool bTutorialLock = false;
	
	private void OnDragStart(DragStartInfo dragInfo)
	{
		if (dragInfo.FingerId != 0 || car.CheckNodeTraversal() || bTutorialLock)
		{
			return;
		}

		bDragging = true;
		if(car.IsPowered)
		{
	        car.StartMovement();
		}
	}

    private void OnDrag(DragInfo dragInfo)
    {
		// An ongoing drag pauses, without ending, while a node on the car is being traversed.
		if(dragInfo.FingerId != 0 || car.CheckNodeTraversal() || !bDragging)
		{
			return;
		}
		
		if(car.IsPowered)
		{
			Ray ray = Camera.main.ScreenPointToRay(dragInfo.ScreenPosition);
			float splinePosition = car.carPath.CalculateSplinePosition(ray);
	        car.SetSplinePosition(splinePosition);
		}
    }

    private void OnDragEnd(DragEndInfo dragInfo)
    {
		if(dragInfo.FingerId != 0 || !bDragging)
		{
			return;
		}

		bDragging = false;
		if(car.IsPowered)
		{
	        car.EndMovement();
		}
    }

    public override void OnPoweredOn()
    {
        base.OnPoweredOn();

        if(bDragging)
        {
            car.StartMovement();
        }
    }

    public override void OnPoweredOff()
    {
        base.OnPoweredOff();
		
		if(bDragging)
		{
        	car.EndMovement();
		}
    }
	
	private void OnTutorialLock()
	{
		bTutorialLock = true;
	}
	
	private void OnTutorialUnlock()
	{
		bTutorialLock = false;
	}
}
