using UnityEngine;

public class Interactable_ExamineHelicopter : Interactable_Examine
{
	public Interactable_End _scene;

	/// <summary>
	/// Method, which is executed after interaction with this gameobject
	/// </summary>
	public override void Interact()
	{
		// Shows the examine text, then enables the escape on every interaction.
		base.Interact();

		_scene.EnableEscape();
	}
}
