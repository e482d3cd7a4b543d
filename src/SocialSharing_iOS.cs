/*
 * iOS share subclass with only a publish-actions flag and an empty constructor.
 */
using UnityEngine;

public class SocialSharing_iOS : SocialSharing
{
    bool _hasPublishActions = false;

    public SocialSharing_iOS()
    {
    }
}
