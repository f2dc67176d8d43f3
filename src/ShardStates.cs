/*
 * Starts fades on a shard's ImageFader and does nothing for shards that are inactive in the
 * hierarchy.
 */
using AC;
using UnityEngine;

public class ShardStates : MonoBehaviour
{
    public void FadeOutShard(GameObject shardObject, float fadeTime)
    {
        if (!shardObject.activeInHierarchy)
            return;
        
        var shardFader = shardObject.GetComponent<ImageFader>();
        shardFader.Fade(FadeType.fadeOut, fadeTime, waitUntilUnpaused: true);
    }
    
    public void FadeInShard(GameObject shardObject, float fadeTime)
    {
        if (!shardObject.activeInHierarchy)
            return;
        
        var shardFader = shardObject.GetComponent<ImageFader>();
        shardFader.gameObject.SetActive(true);
        shardFader.Fade(FadeType.fadeIn, fadeTime, waitUntilUnpaused: true);
    }
}
