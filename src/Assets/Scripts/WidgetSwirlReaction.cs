/*
 * Spins a GUI widget when it is clicked, or held after a click began on it. Each trigger restarts
 * a timed reaction whose speed decays from Speed toward zero over Duration, turning either the
 * transform or a cycling set of textures. ReactionEnded is true for exactly one frame when the
 * reaction finishes.
 */
using UnityEngine;

public class WidgetSwirlReaction : MonoBehaviour {
	public float Duration = 0.5f;
	public float PowerDecay = 1f;
	public float Speed = 2000f;

	public float RefractoryTime = 1f;
	
	private SpriteGUIWidget widget;
	
	public bool IsReacting { get { return is_reacting; } }
	bool is_reacting;
	
	float start_time;

	public bool rotateTextures;

	public Texture[] textures;
	float texture_t;
	
	public bool ReactionEnded { get; private set; }
	
	void Start()
	{
		widget = GetComponent<SpriteGUIWidget>();
	}
	
	void Update()
	{
		if(widget == null) return;
		
		var mouse = MouseEmulator.Instance;
		var widget_under_mouse = SpriteGUIController.Instance.WidgetUnderMouse;
		var clicked_widget = SpriteGUIController.Instance.ClickedWidget;
		
		if(widget_under_mouse == widget) {
			bool triggered = mouse.GetButtonDown(0);
			triggered |= mouse.GetButton(0) && clicked_widget == widget;
			if(triggered) {
				TriggerReaction();
			}
		}
		
		ReactionEnded = false;
		
		if (is_reacting)
		{
			float t = (Time.time - start_time) / Duration;
			
			if(t < 1.0f) {
				var tfm = transform;

				// Example: PowerDecay 1 makes the speed fall linearly, so halfway through it is
				// half of Speed per second.
				float tp = Mathf.Pow(t, PowerDecay);
				float drot = Speed * (1.0f - tp) * Time.deltaTime;

				if(rotateTextures) {
					if(textures.Length > 0) { 
						// In texture mode drot is a fraction of the whole texture cycle, wrapped
						// by % 1.
						texture_t = (texture_t + drot) % 1f;
						
						int texture_index = Mathf.FloorToInt(texture_t * textures.Length);

						GetComponent<Renderer>().material.mainTexture = textures [texture_index];
					}
				} else {
					var euler = tfm.localEulerAngles;
					euler.z += drot;
					tfm.localEulerAngles = euler;
				}
			} else {
				ReactionEnded = true;
				is_reacting = false;
			}
		}
	}
	
	public void TriggerReaction()
	{
		is_reacting = true;
		start_time = Time.time;
	}
}
