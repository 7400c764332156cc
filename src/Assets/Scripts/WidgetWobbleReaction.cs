using UnityEngine;

// Wobbles the widget's scale for Duration after a touch (not while Locked); ExtraScale is a lasting scale on top.
public class WidgetWobbleReaction : MonoBehaviour {
	public float Duration = 0.5f;
	public float Amplitude = 0.2f;
	public float Frequency = 3f;

	public bool Locked;
	public Vector2 ExtraScale = Vector2.one;

	private SpriteGUIWidget widget;

	bool is_reacting;
	float start_time;

	Vector3 base_scale;
	Vector3 applied_scale;

	void Start()
	{
		widget = GetComponent<SpriteGUIWidget>();
		base_scale = applied_scale = transform.localScale;
	}

	void Update()
	{
		if(widget == null || Locked) return;

		if(SpriteGUIController.Instance.WidgetUnderMouse == widget && MouseEmulator.Instance.GetButtonDown(0)) {
			TriggerReaction();
		}
	}

	void LateUpdate()
	{
		var tfm = transform;

		//scaled by someone else (e.g. the widget's NormalizationScale): that is the new base
		if(tfm.localScale != applied_scale) base_scale = tfm.localScale;

		float wobble = 1.0f;
		if(is_reacting) {
			float t = (Time.time - start_time) / Duration;
			if(t < 1.0f) {
				wobble += Amplitude * (1.0f - t) * Mathf.Sin(t * Frequency * 2.0f * Mathf.PI);
			} else {
				is_reacting = false;
			}
		}

		applied_scale = new Vector3(base_scale.x * ExtraScale.x * wobble, base_scale.y * ExtraScale.y * wobble, base_scale.z);
		tfm.localScale = applied_scale;
	}

	public void TriggerReaction()
	{
		is_reacting = true;
		start_time = Time.time;
	}
}
