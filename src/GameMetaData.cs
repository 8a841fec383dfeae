/*
 * Empty serializable data class that GameMetaDataModule uses as its save data type.
 */
using System;

[System.Serializable]
public class GameMetaData
{

}
