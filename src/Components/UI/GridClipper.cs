/*
 * Drives a GridClippedImage from a ClipConfig: the config supplies the grid size and an ordered
 * list of pieces, and the clipped count decides how many pieces from the start of that list are
 * hidden. Each count change pushes those pieces to the image and reports (clipped, total) through
 * onClipUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Components.UI
{
    /// <summary>
    /// 网格裁剪器
    /// </summary>
    [RequireComponent(typeof(GridClippedImage))]
    public class GridClipper : MonoBehaviour
    {
        [SerializeField]
        private ClipConfig _config;

        private int _clippedCount;
        public int clippedCount {
            get => _clippedCount;
            set => SetClippedCount(value);
        }

        /// <summary>
        /// 裁剪更新时的回调：已裁剪数, 被裁剪的总数
        /// </summary>
        public Action<int, int> onClipUpdated;

        private GridClippedImage _clippedImage;
        private GridClippedImage clippedImage {
            get {
                if (_clippedImage == null) {
                    _clippedImage = GetComponent<GridClippedImage>();
                }
                return _clippedImage;
            }
        }

        public void LoadClipConfig(ClipConfig config, int clippedCount = 0) {
            _config = config;
            // The config's columns map to the grid's x axis and its rows to the y axis.
            clippedImage.dimensions = new Vector2Int(config.columns, config.rows);
            SetClippedCount(clippedCount);
            NotifyClipUpdate();
        }

        public void SetClippedCount(int count) {
            // Requires _config to be set first. The count is clamped to the piece count, so 12
            // with 8 pieces becomes 8, and Take hides pieces in list order, which makes list order
            // the reveal order.
            _clippedCount = Mathf.Clamp(count, 0, _config.PieceCount);
            clippedImage.SetClippedPieces(_config.pieces.Take(clippedCount));
            NotifyClipUpdate();
        }

        private void NotifyClipUpdate() {
            onClipUpdated?.Invoke(clippedCount, _config.PieceCount);
        }

        /// <summary>
        /// After the "(5,5)" header come 8 pieces whose cells add up to all 25 cells, so a count of
        /// 8 hides the whole image.
        /// </summary>
        private const string csTestConfigString =
@"(5,5)|(0,4);(1,4)|(2,4);(3,4)|(0,0);(1,0);(0,1);(1,1)|(2,0);(3,0);(2,1);(3,1)|(4,4);(4,3)|(0,2);(0,3);(1,3);(2,3)|(1,2);(2,2);(3,2);(3,3)|(4,0);(4,1);(4,2)";
        [Cheers.ClickMe]
        private void UseTestConfig() {
            var config = ClipConfig.Deserialize(csTestConfigString);
            LoadClipConfig(config, 0);
        }
    }

    /// <summary>
    /// 网格裁剪器的配置
    /// </summary>
    [Serializable]
    public class ClipConfig
    {
        public int rows;
        public int columns;

        public List<GridClippedImage.Piece> pieces = new List<GridClippedImage.Piece>();

        public int PieceCount => pieces.Count;

        public static ClipConfig Deserialize(string configString) {
            // Line breaks are stripped first so a config may span several lines. The first '|'
            // segment is parsed as a Cell whose x is the column count and whose y is the row
            // count; the remaining segments become pieces in order.
            var trimedConfigString = configString.Replace("\n", "").Replace("\r", "");
            var pieceStrings = trimedConfigString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            var dimension = GridClippedImage.Cell.Deserialize(pieceStrings[0]);
            var config = new ClipConfig();
            config.rows = dimension.y;
            config.columns = dimension.x;

            for (int i = 1; i < pieceStrings.Length; ++i)
            {
                config.pieces.Add(GridClippedImage.Piece.Deserialize(pieceStrings[i]));
            }
            return config;
        }
    }
}
