/*
 * Empty serializable class with no members or behaviour.
 */
using System;

[System.Serializable]
public class OpenSocialClient
{
}
