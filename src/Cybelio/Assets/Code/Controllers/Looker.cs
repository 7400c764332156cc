using UnityEngine;

/// <summary>
/// Персонаж смотрит на палец: пока палец (мышь) на экране, объект поворачивается к нему лицом (знак масштаба по x).
/// </summary>
public class Looker : MonoBehaviour {
	void Update () {
		if (!Input.GetMouseButton (0))
			return;

		Vector3 _target = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		Vector3 _scale = transform.localScale;
		// Mathf.Sign returns 1 for zero, so a touch straight above makes the object face right.
		_scale.x = Mathf.Abs (_scale.x) * Mathf.Sign (_target.x - transform.position.x);
		transform.localScale = _scale;
	}
}
