/*
 * Stores the Template passed to SetTemplate and forwards pattern counting, placement checks and
 * placement to it, so SetTemplate must be called before any of those or they dereference a null
 * field. It also writes a rounded points total to a text field and republishes pattern draw
 * requests as PatternMask values on OnDrawPattern for subscribers to render.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Assets.Project.Scripts.PostSystem._3DVersion
{
    public class TemplateView : MonoBehaviour
    {
        [SerializeField] private TMPro.TMP_Text pointsText;

        private Template _template;
        /// <summary>
        /// Each DrawPattern call emits one PatternMask here. Nothing is drawn unless something
        /// subscribes.
        /// </summary>
        public Subject<PatternMask> OnDrawPattern = new();

        public struct PatternMask
        {
            public int x;
            public int y;
            public bool[,] mask;
            public float showDuration;

            public PatternMask(int x, int y, bool[,] mask, float showDuration)
            {
                this.x = x;
                this.y = y;
                this.mask = mask;
                this.showDuration = showDuration;
            }
        }
        

        private void Start()
        {
            pointsText.text = string.Empty;
        }

        public void SetTemplate(Template template)
        {
            _template = template;
        }

        public void SetPoints(float points)
        {
            // Math.Round works on the float widened to double and keeps two decimals, so 3.14159
            // is shown as "3.14p" and 2 as "2p".
            pointsText.text = $"{Math.Round(points, 2)}p";
        }

        public IEnumerable<PatternMatchResult> GetPatternMatch()
        {
            return _template.CountPatterns();
        }

        public void DrawPattern(int xStart, int yStart, bool[,] mask, float showDuration)
        {
            OnDrawPattern.OnNext(new PatternMask(xStart, yStart, mask, showDuration));
        }

        public bool TrySetMemeOnPos(Meme meme, int x, int y, RotationDir rotation)
        {
            return _template.TrySetMemeOnPos(meme, x, y, rotation);
        }

        /// <summary>
        /// Forwards to the template's IsCanStackOnSlot with the same arguments TrySetMemeOnPos
        /// takes, so a caller can test a position before placing anything.
        /// </summary>
        public bool IsCanBeSetOnPos(Meme meme, int x, int y, RotationDir rotation)
        {
            return _template.IsCanStackOnSlot(meme, x, y, rotation);
        }
    }
}
