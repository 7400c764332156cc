/*
 * Toggles an animation clip on playGameObject with each tap: odd taps play it with 1 as the last
 * argument, even taps with -1, and taps made while it is still playing are ignored.
 */
using UnityEngine;

public class RunClip : MonoBehaviour
{
    public AnimationClip animClip;
    public GameObject playGameObject;
    public GameObject closeUIView;

    private bool _isTap;

    private Beldero.Utils.AnimBasic _basic;

	void Awake()
	{
	    // Created up front so DoTap can check isPlaying before the first tap.
	    if (animClip)
	        _basic = Beldero.Utils.AnimBasic.Create(playGameObject, animClip.name);
	}

    private void DoTap()
    {
        if (!animClip)
        {
            return;
        }

        // The closing view is disabled while the clip runs and re-enabled on the next tap after it
        // stops.
        if (_basic.isPlaying)
        {
            if (closeUIView != null)
                closeUIView.GetComponent<CloseUIView>().enabled = false;

            return;
        }
        else
        {
            if (closeUIView != null)
                closeUIView.GetComponent<CloseUIView>().enabled = true;
        }

        if (!_isTap)
        {
            _basic = Beldero.Utils.Anim.PlayWithSound(playGameObject, animClip.name, 1);
            _isTap = true;
        }
        else
        {
            _basic = Beldero.Utils.Anim.PlayWithSound(playGameObject, animClip.name, -1);
            _isTap = false;
        }
    }

    void OnMouseDownMT()
    {
        this.DoTap();
    }
}
