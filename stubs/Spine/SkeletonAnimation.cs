// Stand-in for the Spine runtime's Unity components: SkeletonRenderer (Spine.Unity) and SkeletonAnimation (global namespace).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        [System.NonSerialized] Skeleton skeletonField;

        public Skeleton skeleton
        {
            get
            {
                if (skeletonField == null || skeletonField.owner != (object)this)
                    skeletonField = new Skeleton(this, skeletonField);
                return skeletonField;
            }
        }
    }
}

// Plays one animation at a time on track 0; animations last AnimationState.Duration of animation time.
public class SkeletonAnimation : Spine.Unity.SkeletonRenderer
{
    [SerializeField] string animationName = "";
    public bool loop;
    public float timeScale = 1f;
    [System.NonSerialized] Spine.AnimationState stateField;

    public Spine.AnimationState state
    {
        get
        {
            if (stateField == null || stateField.owner != (object)this)
            {
                stateField = new Spine.AnimationState(this);
                stateField.Restart(animationName, loop);
            }
            return stateField;
        }
    }

    // Null when nothing plays (never set, cleared, or a non-looping animation has ended).
    // Setting the name that is already playing does nothing; setting it starts it with the current loop.
    public string AnimationName
    {
        get { return state.CurrentName; }
        set
        {
            Spine.AnimationState s = state;
            if (value == s.CurrentName) return;
            animationName = value;
            s.SetAnimation(value, loop);
        }
    }

    // Starts the last set animation again from its beginning, with the current loop flag.
    public void Reset()
    {
        state.Restart(animationName, loop);
    }

    void Update()
    {
        state.Update(Time.deltaTime * timeScale);
    }
}
