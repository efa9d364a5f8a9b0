/*
 * Base XML record for a saved scene object, plus XML wrappers for Unity value types. Subclasses
 * capture position, rotation and prefab id with SetGameObjectValues. ConstructGameObject later
 * looks the id up in a name-to-prefab map and instantiates the prefab at the saved pose. Each
 * wrapper has the parameterless constructor and public read-write properties XmlSerializer needs.
 * It copies components in from a Unity struct and rebuilds the struct on request.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

using System.Xml.Serialization;

[XmlRoot("GameObject")]
public class SerializedGameObject {
		public SerializedGameObject() {}

		[XmlElement("position")]
        public XmlVector3 position { get; set; }
        [XmlElement("XmlQuaternion")]
        public XmlQuaternion rotation { get; set; }
 		[XmlElement("prefabName")]
        public string prefabName { get; set; }

		// override if you want to construct new objects in some other way
		public virtual GameObject ConstructGameObject( Dictionary<string, GameObject> referenceMap) {
			// obtain reference to prefab
			if( !referenceMap.ContainsKey( prefabName )) {
				// An id missing from the map returns null instead of throwing.
				return null;
			}

			GameObject prefabToSpawn = referenceMap[prefabName];

			return CreateGameObject( prefabToSpawn );
		}

		protected GameObject CreateGameObject( GameObject prefabToSpawn ) {
			// instantiate new object
			return GameObject.Instantiate(prefabToSpawn, GetSpawnLocation(), rotation.GetQuaternion());
		}

		/// <summary>
		/// Subclasses can override this to spawn somewhere other than the saved position.
		/// </summary>
		protected virtual Vector3 GetSpawnLocation() {
			return position.GetVector3();
		}

		protected virtual void SetGameObjectValues( GameObject gameObject) {
			position = new XmlVector3( gameObject.transform.position);
			rotation = new XmlQuaternion( gameObject.transform.rotation);
			// The saved id is SaveableObject.saveId, so the object must carry that component. The
			// id must also match a referenceMap key when the object is loaded.
			prefabName = gameObject.GetComponent<SaveableObject>().saveId;
		}
}


[XmlRoot("XmlColor")]
public class XmlColor {
	public XmlColor() {}

	public XmlColor( Color template ) {
		r = template.r;
		g = template.g;
		b = template.b;
		a = template.a;
	}

	[XmlElement("r")]
    public float r { get; set; }
    [XmlElement("g")]
    public float g { get; set; }
    [XmlElement("b")]
    public float b { get; set; }
    [XmlElement("a")]
    public float a { get; set; }

	public Color GetColor() {
		return new Color( r, g, b, a);
	}
}


[XmlRoot("XmlVector3")]
public class XmlVector3 {
		public XmlVector3() {}

		public XmlVector3( Vector3 template ) {
			x = template.x;
			y = template.y;
			z = template.z;
		}

		[XmlElement("x")]
        public float x { get; set; }
        [XmlElement("y")]
        public float y { get; set; }
        [XmlElement("z")]
        public float z { get; set; }

		public Vector3 GetVector3() {
			return new Vector3(x, y, z);
		}
}

[XmlRoot("XmlVector2")]
public class XmlVector2
{
		public XmlVector2() {}
		
		public XmlVector2(Vector2 template) {
				x = template.x;
				y = template.y;
		}
		
		[XmlElement("x")]
        public float x { get; set; }
        [XmlElement("y")]
        public float y { get; set; }
		
		public Vector2 GetVector2() {
				return new Vector2(x, y);
		}
}

[XmlRoot("XmlQuaternion")]
public class XmlQuaternion {
		public XmlQuaternion() {}

		public XmlQuaternion(Quaternion template )  {
			x = template.x;
			y = template.y;
			z = template.z;
			w = template.w;
		}

		[XmlElement("x")]
        public float x { get; set; }
        [XmlElement("y")]
        public float y { get; set; }
        [XmlElement("z")]
        public float z { get; set; }
		[XmlElement("w")]
        public float w { get; set; }

		public Quaternion GetQuaternion() {
			// Components are restored exactly as stored, with no normalisation.
			return new Quaternion( x, y, z, w);
		}
}
