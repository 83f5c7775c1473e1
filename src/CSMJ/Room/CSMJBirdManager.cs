/*
 * Animates bird tiles flying from the wall to a seat, then keeps a result marker for each bird in
 * per-wind nests. Awake turns each wind root's children into a nest array. FlyBird moves a drawn
 * tile to the world nest of the target wind. SpawnBird then drops a hit or miss prefab into the
 * first free nest of that wind. Clear empties every nest and rearms the one-time start delay.
 */
using CSMJ.Messages;
using DG.Tweening;
using Mahjong;
using UnityEngine;

namespace CSMJ.Room
{
    public class CSMJBirdManager : MonoBehaviour
    {
        public float singleBirdDuration = 1.5f;
        public float afterWaitDuration = 1f;

        public float birdFlyTime = 1.5f;
        public float birdFlyLength = 10f;

        public CSMJBird prefabZhong;
        public CSMJBird prefabBuZhong;

        [SerializeField]
        private Transform[] _windRoots;

        [SerializeField]
        private Transform[] _worldNests;

        public float birdTurnTime = 2f;
        public float birdFloatTime = 1f;
        public float birdFloatHeight = 1f;

        public float delayStartTime = 1f;

        public WinTileFx _birdEffectPrefab;

        /// <summary>
        /// Total seconds of one FlyBird call. With the defaults the first bird takes 1 + 2 + 1 +
        /// 1.5 = 5.5 and later birds take 4.5. FlyBird clears the first-bird flag as it starts, so
        /// read this value before starting the coroutine.
        /// </summary>
        public float FlyAnimCostTime
        {
            get
            {
                return birdTurnTime + birdFloatTime + birdFlyTime + (_isFirstBird ? delayStartTime : 0f);
            }
        }

        private bool _isFirstBird = true;
        private Transform[][] _birdNests;

        void Awake()
        {
            BuildNests();
        }

        /// <summary>
        /// Index i of _windRoots must match the integer value of the WindDirection it serves,
        /// because SpawnBird indexes the result by (int)wind. A root's children become its nests in
        /// sibling order.
        /// </summary>
        private void BuildNests()
        {
            _birdNests = new Transform[_windRoots.Length][];
            for (int i = 0; i < _windRoots.Length; i++)
            {
                Transform windRoot = _windRoots[i];
                Transform[] nests = new Transform[windRoot.childCount];
                for (int j = 0; j < nests.Length; j++)
                {
                    nests[j] = windRoot.GetChild(j);
                }
                _birdNests[i] = nests;
            }
        }

        public void Clear()
        {
            foreach (Transform[] array in _birdNests)
            {
                foreach (Transform nest in array)
                {
                    if (Application.isPlaying)
                    {
                        nest.DestroyAllChildren();
                    }
                    else
                    {
                        for (int i = nest.childCount - 1; i >= 0; i--)
                        {
                            Object.Destroy(nest.GetChild(i).gameObject);
                        }
                    }
                }
            }
            _isFirstBird = true;
        }

        /// <summary>
        /// Only the first call after construction or Clear waits delayStartTime. The tile then
        /// rises by birdFloatHeight while turning 180 degrees about its own up axis, hovers for
        /// birdFloatTime, and flies to the target's world nest. After that the effect and the tile
        /// itself are destroyed.
        /// </summary>
        public System.Collections.IEnumerator FlyBird(Tile bird, WindDirection target)
        {
            // low, but enough, should wait for some time
            if (_isFirstBird)
            {
                _isFirstBird = false;
                yield return new WaitForSeconds(delayStartTime);
            }

            WinTileFx tileFx = Instantiate<WinTileFx>(_birdEffectPrefab);
            tileFx.Show(bird, WindDirection.OnWall);

            MahjongAudioSourceManagerGeneric<CSMJAudioSourceManager>.Instance.PlayTurnBirdSfx();

            Sequence quickFlyAnim = DOTween.Sequence();
            quickFlyAnim.Append(bird.transform.DOMoveY(bird.transform.localPosition.y + birdFloatHeight, birdTurnTime));
            Quaternion endRot = Quaternion.AngleAxis(180, bird.transform.up) * bird.transform.localRotation;
            quickFlyAnim.Join(bird.transform.DOLocalRotate(endRot.eulerAngles, birdTurnTime));
            quickFlyAnim.AppendInterval(birdFloatTime);
            Vector3 targetPos = _worldNests[(int)target].position;
            // Computed when the sequence is built, so it is the tile's height before the rise plus
            // birdFloatHeight.
            targetPos.y = bird.transform.position.y + birdFloatHeight;
            quickFlyAnim.Append(bird.transform.DOMove(targetPos, birdFlyTime).OnStart(() => {
                MahjongAudioSourceManagerGeneric<CSMJAudioSourceManager>.Instance.PlayFlyBirdSfx() ;
            }));

            yield return quickFlyAnim.WaitForCompletion();

            Destroy(tileFx.gameObject);
            Destroy(bird.gameObject);
        }

        /// <summary>
        /// Nests fill in sibling order. When every nest of the wind already holds a bird, nothing
        /// is spawned and an error naming the wind and the nest count is logged.
        /// </summary>
        public void SpawnBird(WindDirection wind, BirdType birdType, int tileCode)
        {
            var nests = _birdNests[(int)wind];

            foreach (Transform nest in nests)
            {
                if (nest.childCount <= 0)
                {
                    InstantiatePrefab(birdType, tileCode, nest);
                    return;
                }
            }

            DebugWrapper.LogErrorFormat("{0}位置只能放{1}只鸟", wind, nests.Length);
        }

        private void InstantiatePrefab(BirdType birdType, int tileCode, Transform nest)
        {
            // BirdType.NoEffect gets prefabBuZhong and every other type gets prefabZhong.
            // Parenting with worldPositionStays false and then zeroing the local position seats
            // the bird exactly on the nest.
            CSMJBird birdUI = Instantiate(birdType == BirdType.NoEffect ? prefabBuZhong : prefabZhong);
            birdUI.SetTile(tileCode);
            birdUI.transform.SetParent(nest, false);
            birdUI.transform.localPosition = Vector3.zero;
        }
    }
}
