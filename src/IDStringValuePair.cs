/*
 * Serializable config entry pairing a string id with its value.
 */
using System;

[Serializable]
public class IDStringValuePair
{
    public string id;
    public string value;
}
