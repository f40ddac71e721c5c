using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A map's content as JsonUtility reads it: field names are the file format.
/// </summary>
[Serializable]
public class MapData
{
    [Serializable]
    public class PlaceObjectData
    {
        [Serializable]
        public class PropertyInfo
        {
            /// <summary>
            /// The id of the Gameplay_Attribute this content is for.
            /// </summary>
            public string id;
            /// <summary>
            /// JSON of a Property or a PropertyWrapper, as the attribute reads it.
            /// </summary>
            public string content;
        }

        public string id;
        public Vector3 position;
        public float rotZ;
        public PropertyInfo[] propertyInfos;

        /// <summary>
        /// Null when the object holds no property for the attribute.
        /// </summary>
        public PropertyInfo GetPropertyInfo(string attributeId)
        {
            if (propertyInfos == null)
            {
                return null;
            }

            for (int i = 0; i < propertyInfos.Length; i++)
            {
                if (propertyInfos[i].id == attributeId)
                {
                    return propertyInfos[i];
                }
            }
            return null;
        }
    }

    public List<PlaceObjectData> objectDatas = new List<PlaceObjectData>();
}

[Serializable]
public class Property
{
    public string name;
    public float value;
}

[Serializable]
public class PropertyWrapper
{
    public List<Property> properties = new List<Property>();

    /// <summary>
    /// Null when no property has that name.
    /// </summary>
    public Property GetProperty(string name)
    {
        for (int i = 0; i < properties.Count; i++)
        {
            if (properties[i].name == name)
            {
                return properties[i];
            }
        }
        return null;
    }
}
