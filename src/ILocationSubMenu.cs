using UnityEngine;

// A menu that uiLocationMenuDisplay slides in over its main menu.
public interface ILocationSubMenu
{
	Transform GetTransform();
	void Show(ContinueFSM _cfsm);
	void Hide();
	void Refresh();
}
