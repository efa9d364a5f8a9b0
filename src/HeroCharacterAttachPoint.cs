using UnityEngine;

/// <summary>
/// A seat for one hero on a building (or at a quest point). The occupier is held on the point with
/// its AI overridden and plays the point's animation; releasing it hands the hero back to its AI.
/// </summary>
public class HeroCharacterAttachPoint : MonoBehaviour {

	public string animationNameToTrigger;

	public HeroCharacter occupier { get; private set; }

	/// <summary>
	/// A null hero frees the point. A hero takes the point only while it is free, leaving its old
	/// home first.
	/// </summary>
	public void AttachOccupier (HeroCharacter hero) {
		if (hero == null) {
			Release();
			return;
		}
		if (occupier != null) {
			return;
		}
		if (hero.home != null) {
			hero.home.Release();
		}
		occupier = hero;
		hero.home = this;
		hero.OverrideAI(true);
		hero.transform.position = transform.position;
		hero.transform.rotation = transform.rotation;
		if (!string.IsNullOrEmpty(animationNameToTrigger)) {
			hero.GetComponent<CharacterAnimator>().PlayAttachmentAnimation(animationNameToTrigger);
		}
	}

	public void Release () {
		if (occupier == null) {
			return;
		}
		HeroCharacter hero = occupier;
		occupier = null;
		hero.home = null;
		hero.OverrideAI(false);
	}
}
