/*
 * Saves a character through the shared game-object serialization. When rebuilt, the character is
 * marked as placed before, counted with the creation manager and made draggable. Hero characters
 * are also anchored and registered with the character manager.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class CharacterData : SerializedGameObject
{
    #region Serialized Data
    #endregion

    #region Constructors
    public CharacterData() { }

    public CharacterData(GameObject gameObject)
    {
        SetGameObjectValues(gameObject);
    }
    #endregion

    #region Public Methods
    public override GameObject ConstructGameObject(Dictionary<string, GameObject> referenceMap)
    {
        GameObject constructed = base.ConstructGameObject(referenceMap);
        constructed.GetComponent<Character>().placedBefore = true;
        CreationManager.instance.AttemptAddType(CreationManager.ObjectType.Character);
        // Only heroes get an anchor and registration. The anchor is read after base construction,
        // so it uses the position the rebuilt object ends up at.
        if(constructed.GetComponent<HeroCharacter>() != null)
        {
            constructed.GetComponent<HeroCharacter>().SetAnchor(constructed.transform.position);
            CharacterManager.instance.AddCharacter(constructed.GetComponent<HeroCharacter>());
        }

        constructed.GetComponent<Character>().SetAvailableForDrag();
        return constructed;
    }
    #endregion
}
