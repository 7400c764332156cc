/*
 * Positions a banner copy in front of the main orthographic camera, sized to the visible area, and
 * starts its animation in Start. ReleaseCopy passes the request to the original set through
 * ConnectToOriginal, which must be called first.
 */
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
public class PromoBannerCopy : MonoBehaviour
{
	#region API
	public void ConnectToOriginal(PromoBannerOriginal comp)
	{
		_original = comp;
	}

	public void ReleaseCopy()
	{
		_original.ReleaseCopy();
	}

	public void Activate(Transform container, Vector3 baseSize, Vector3 centerShift)
	{
		// Without a container, the banner sits 16.5 units beyond the near clip plane. Otherwise it
		// takes the container's depth.
		float zValue = 0.0f;
		float cameraDistance = Camera.main.nearClipPlane + 1.5f;
		if (container == null)
		{
			zValue = cameraDistance + 15.0f;
		}
		else
		{
			zValue = container.transform.position.z;
		}

		// The orthographic size is half the view height, so a size of 5 at aspect 1.5 gives 15 by
		// 10 world units.
		Vector3 screenSize = new Vector3(2 * Camera.main.orthographicSize * Camera.main.aspect, 
		                                 2 * Camera.main.orthographicSize, 10.0f);
		if(Camera.main.aspect>1f && SysUtilsProxy.screenSize > 7.3f)
        {            
			screenSize.y *= 0.9114583f;
        }      
        CrossUtils.SetSize(transform, baseSize, screenSize);
		Vector3 positionToReach = Camera.main.transform.position;
		positionToReach.z = zValue;
		// The shift is scaled by the new local scale, so it must come after SetSize. Position is
		// set before parenting, and assigning the parent keeps the world position.
		Vector3 localCenterShift = Vector3.Scale(centerShift, transform.localScale);
		transform.position = positionToReach - localCenterShift;
        transform.parent = container;
		
		AdaptToScreenSize adapterComp = GetComponentInChildren<AdaptToScreenSize>();
		if (adapterComp != null)
		{
			adapterComp.Refresh();
		}
    }
	#endregion

	#region Mono

	void Start()
	{
		PromoAnimationBehaviour animBehaviour = gameObject.GetComponentInChildren<PromoAnimationBehaviour>();
		if (animBehaviour != null)
		{
			animBehaviour.Run();
		}
	}
	#endregion

	#region Internals
	PromoBannerOriginal _original;
	#endregion
}
}
