/*
 * Makes a pack-selection button. It is selected by a touch or by a "MiniOnSelectPack" message
 * carrying its packIndex. One static reference, shared by all instances, remembers the selected
 * button. On selection, the previous button gets its renderer back and its first child's scale
 * reset, while the new one hides its renderer and scales its first child by scaleSelectionBtn.
 */
using UnityEngine;
using ralvalio.ARSDK;

public class MiniPackSelect : ButtonWidget
{
	[FullInspector.InspectorCategory("Action")]
	public int packIndex;

	[FullInspector.InspectorMargin(16)]
	[FullInspector.InspectorCategory("Action")]
	[FullInspector.InspectorHeader("Параметры MiniPack Select")]
	public Vector3 scaleSelectionBtn = new Vector3(1.2f, 1.2f, 1f);
	
	// Static variables
	private static GameObject _selectionButton;

	private AppState _appState;
	
	protected override void DoAwake()
	{
		_appState = GlobalSingletonBehaviour<AppState>.instance;
		Messenger.AddListener<int> ("MiniOnSelectPack", OnSelectPack);
	}

	protected override bool DoBreakTouch ()
	{
		// A hidden renderer means this button is already selected, so touches on it are ignored.
		// Touches are also ignored while a UI view is shown or a pack is moving.
		return !GetComponent<Renderer>().enabled || _appState.isShowUIView || MiniGalleryController.isMovingPack;
	}
	
	protected override void DoTouch ()
	{
		if(_appState.isShowUIView) { 	return;	}

		DoSelectPack();
		// The broadcast goes out only if a listener is registered. Its second argument is always
		// 0.
		if( Messenger.eventTable.ContainsKey( "MiniOnClickPack" ) )
			Messenger.Broadcast<int, int>( "MiniOnClickPack", packIndex, 0);
	}
		
	private void OnDestroy()
	{
		if( Messenger.eventTable.ContainsKey( "MiniOnSelectPack" ) )
			Messenger.RemoveListener<int>("MiniOnSelectPack", OnSelectPack);
	}
			
	private void OnSelectPack(int index)
	{
		if (index == packIndex && !MiniGalleryController.isMovingPack) DoSelectPack();
	}

	private void DoSelectPack()
	{
		// The already-selected button has a hidden renderer, so selecting it again changes
		// nothing.
		if (!GetComponent<Renderer>().enabled) return;
		
		Transform child;
		if(_selectionButton)
		{
			child = _selectionButton.transform.GetChild(0);
			child.localScale = Vector3.one;
			_selectionButton.GetComponent<Renderer>().enabled = true;
		}
		_selectionButton = gameObject;
		GetComponent<Renderer>().enabled = false;
		child = transform.GetChild(0);
		child.localScale = scaleSelectionBtn;
	}
}
