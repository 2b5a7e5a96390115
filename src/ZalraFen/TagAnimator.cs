/*
 * Plays sprite-swap animations chosen by tag on an IAnimated's SpriteRenderer, spreading the given
 * time evenly across the frames. Animate finds a TagAnimator in the component's children and hands
 * off to DoAnimate, which starts a coroutine and returns a LiveTaggedAnimation token, listed under
 * a fresh GUID. When the coroutine ends it looks the token up by GUID, runs onFinished and removes
 * it; stopping early removes the token directly, optionally running onFinished first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;
using System;

namespace ZalraFen {
    public class TagAnimator : MonoBehaviour
    {
        public List<TaggedAnimation> animations;

        private List<LiveTaggedAnimation> liveAnimations = new List<LiveTaggedAnimation>();

        /// <summary>
        /// Collects tags from every IAnimated component on this same object, duplicates included.
        /// </summary>
        public List<string> GetTags()
        {
            List<string> tags = new List<string>();
            foreach (var component in GetComponents<Component>())
            {
                if (component is IAnimated)
                {
                    tags.AddRange((component as IAnimated).Tags);
                }
            }
            return tags;
        }

        public static LiveTaggedAnimation Animate(IAnimated ia, string tag, float time)
        {
            var comp = ia as Component;
            if (comp == null)
            {
                return null;
            }

            var tagAnimator = comp.GetComponentInChildren<TagAnimator>();
            if (tagAnimator == null)
            {
                return null;
            }

            return tagAnimator.DoAnimate(ia, tag, time);
        }

        public LiveTaggedAnimation DoAnimate(IAnimated ia, string tag, float time)
        {
            var sr = ia.Renderer;
            var taggedAnims = animations.Find(ta => ta.tag.Equals(tag));


            // Negative time, a missing renderer, an unknown tag or an empty sprite list give null
            // and start nothing.
            if (time < 0 || sr == null || taggedAnims == null || taggedAnims.sprites == null || taggedAnims.sprites.Count <= 0) return null;

            string guid = Guid.NewGuid().ToString();
            // The coroutine runs up to its first yield right here, so the first sprite is set
            // before the token is created and listed.
            var c = StartCoroutine(DoAnimateCo(sr, taggedAnims.sprites, time, guid));

            var lta = new LiveTaggedAnimation()
            {
                animator = this,
                coroutine = c,
                animated = ia,
                tag = tag,
                time = time,
                guid = guid
            };

            liveAnimations.Add(lta);

            return lta;
        }

        private IEnumerator DoAnimateCo(SpriteRenderer sr, List<Sprite> sprites, float time, string guid)
        {
            // Time is split across the gaps between frames: 1 second over 5 sprites gives 0.25 s
            // steps, with the last sprite shown at the end; with one sprite the step is never
            // waited on.
            float stepTime = time / (sprites.Count - 1);
            for (int i = 0; i < sprites.Count; i++)
            {
                bool isLast = i == sprites.Count - 1;
                sr.sprite = sprites[i];

                if (isLast == false)
                {
                    yield return new WaitForSeconds(stepTime);
                }
            }

            // With one sprite nothing has waited yet, so the finish waits a frame for the token to be
            // listed and its onFinished set.
            if (sprites.Count == 1) yield return null;
            // Finding by GUID makes this do nothing if StopAnimation already removed the token.
            FinishAnimation(guid);
        }

        /// <summary>
        /// After removal, a FinishAnimation from the same coroutine would find nothing, so
        /// onFinished fires at most once through each path.
        /// </summary>
        public void StopAnimation(LiveTaggedAnimation lta, bool alsoFinished = false)
        {
            if (alsoFinished == true)
            {
                lta.onFinished?.Invoke();
            }

            StopCoroutine(lta.coroutine);
            liveAnimations.Remove(lta);
        }

        private void FinishAnimation(string guid)
        {
            var lta = liveAnimations.Find(l => l.guid.Equals(guid));
            if (lta != null)
            {
                lta.OnAnimationFinished();
                liveAnimations.Remove(lta);
            }
        }
    }

    /// <summary>
    /// Pairs a tag with its ordered sprite frames for the animations list.
    /// </summary>
    [Serializable]
    public class TaggedAnimation
    {
        [AnimationTag]
        public string tag;
        public List<Sprite> sprites;
    }

    /// <summary>
    /// A token returned by TagAnimator.Animate which can be used to stop the remote animation on request
    /// This is essentially a wrapper for Coroutine
    /// </summary>
    public class LiveTaggedAnimation
    {
        public TagAnimator animator;
        public Coroutine coroutine;
        public string tag;
        public float time;
        public IAnimated animated;
        public string guid;
        /// <summary>
        /// Set by the caller after Animate returns; invoked on natural finish, or on Stop with
        /// alsoFinished.
        /// </summary>
        public Action onFinished;

        public void Stop(bool alsoFinished = false)
        {
            animator.StopAnimation(this, alsoFinished);
        }

        public void OnAnimationFinished()
        {
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    public class AnimationTag : PropertyAttribute { }
}
