/*
 * Serializable config that holds one compileTime string.
 */
using System;

[Serializable]
public class VersionConfig
{
    public string compileTime;
}
