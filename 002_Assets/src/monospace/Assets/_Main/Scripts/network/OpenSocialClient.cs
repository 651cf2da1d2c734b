using System;

// The web build's OpenSocial back end: only NetworkClient.GetOS() names it, and nothing calls that.
[System.Serializable]
public class OpenSocialClient
{
}
