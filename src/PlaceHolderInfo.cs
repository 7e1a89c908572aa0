/*
 * Placeholder mapped to XML: Position is an element, Probability and Settings are attributes, and
 * the candidate type ids are listed inside ProbableTypes as TypeId items.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[System.Serializable]
public struct PlaceHolderInfo
{
    [XmlElement("Position")]
    public Vector3  _position;
    [XmlAttribute("Probability")]
    public float    _probability;
    [XmlArray("ProbableTypes")]
    [XmlArrayItem("TypeId")]
    public int[]    _types;
    [XmlAttribute("Settings")]
    public string _settings;
};
