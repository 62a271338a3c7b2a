/*
 * Runs a bottle-flip round: a start menu switches to the game view, then a chain of coroutines
 * waits for a press, measures the vertical drag on release, and launches the rigidbody with upward
 * force and spin. The floorTouched flag is shared by the coroutines and the collision callback,
 * and it lets only one landing per throw be judged. When vertical motion stops, the bottle's z
 * rotation decides the outcome: a point and the next throw, or the round ends, the score is saved
 * and the level is reloaded. A game-over count kept in PlayerPrefs decides when to log ad
 * messages.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalroDor.BottleFlip
{
    public class GameManager : MonoBehaviour
    {
        public Rigidbody2D m_rig;
        AudioSource audioSource;
        public AudioClip bounce;
        public AudioClip success;
        public AudioClip fail;

        float dist;
        float pos0;
        float pos1;
        bool floorTouched;

        public GameObject MenuStart;
        public GameObject MenuGame;

        public Text textPoint;
        private int point;

        public int numberOfPlayToShowInterstitial = 5;
        public string VerySimpleAdsURL = "http://u3d.as/oWD";

		public float forceMult = 5000f;
		public float rotateSpeed = 700f;

        void Awake()
        {
            System.GC.Collect();
            // Physics runs at 60 steps per second, and a slow frame is capped at five steps (1/12
            // s).
            Time.fixedDeltaTime = 1f / 60f;
            Time.maximumDeltaTime = Time.fixedDeltaTime * 5f;

            MenuStart.SetActive(true);
            MenuGame.SetActive(false);
            if (textPoint)
            {
                textPoint.text = "Current Best\n" + Util.GetBestScore();
            }
            audioSource = GetComponent<AudioSource>();
            // Starts true so that collisions before the first throw are ignored.
            floorTouched = true;
        }

        void PlaySoundSuccess()
        {
            audioSource.PlayOneShot(success);
        }
        void PlaySoundBounce()
        {
            audioSource.PlayOneShot(bounce);
        }
        void PlaySoundCollision()
        {
            audioSource.PlayOneShot(fail);
        }

        public void OnClickedStart()
        {
            MenuStart.SetActive(false);
            MenuGame.SetActive(true);
            // Cancels any throw chain still running before a new round begins half a second later.
            StopAllCoroutines();
            Invoke("DOStart", 0.5f);
            point = 0;
            if (textPoint)
            {
                textPoint.text = point.ToString();
            }
        }
        public void OnClickeBack()
        {
            StopAllCoroutines();
            Util.ReloadLevel();
        }

        public void DOStart()
        {
            floorTouched = true;
            Physics2D.gravity = new Vector2(0f, -20f);
            StartCoroutine(WaitForFirstTouch());
        }

        /// <summary>
        /// Input is screen height normalised to 0..1, so a drag from 0.25 to 1.0 of the height
        /// gives 1.0 - 0.5 = 0.5.
        /// </summary>
        float SwipeCurve(float f)
        {
            return Mathf.Sqrt(f);
        }

        IEnumerator WaitForFirstTouch()
        {
            dist = 0f;
            pos0 = 0f;
            pos1 = 0f;
            while (true)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    pos0 = SwipeCurve(Input.mousePosition.y / Screen.height);
                    StartCoroutine(WaitForTouchRelease());
                    break;
                }
                yield return 0;
            }
        }

        IEnumerator WaitForTouchRelease()
        {
            while (true)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    pos1 = SwipeCurve(Input.mousePosition.y / Screen.height);
                    // A downward drag gives a negative dist, so the force below points down.
                    dist = pos1 - pos0;
                    break;
                }
                yield return 0;
            }

            // With dist 0.5 and the default forceMult of 5000, the upward force is 2500.
            m_rig.AddForce(Vector2.up * dist * forceMult);
            m_rig.AddTorque(rotateSpeed);
            PlaySoundBounce();

            // The flag stays true for one second after launch, so contacts while leaving the floor
            // are not judged as a landing.
            yield return new WaitForSeconds(1f);
            floorTouched = false;
            // If the bottle is already resting on something, the landing is run directly, because
            // no new collision will fire; the collision argument is never read.
            if (m_rig.IsTouchingLayers())
            {
                OnCollisionEnter2D(null);
            }
        }

        void Add1Point()
        {
            point = point + 1;
            if (textPoint != null)
            {
                textPoint.text = point.ToString();
            }
            PlaySoundSuccess();
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            if (floorTouched)
            {
                return;
            }
            floorTouched = true;
            PlaySoundCollision();
            StartCoroutine(WaitForVelocityNull());
        }

        IEnumerator WaitForVelocityNull()
        {
            // Checked once per frame and needs vertical speed to be exactly zero.
            while (m_rig.velocity.y != 0f)
            {
                yield return 0;
            }
            yield return new WaitForSeconds(0.5f);

            // eulerAngles.z lies in 0..360, so below 15 or above 345 means within 15 degrees of
            // upright; 350 scores, 20 ends the round.
            if (m_rig.transform.eulerAngles.z < 15)
            {
                m_rig.velocity = Vector2.zero;
                Add1Point();
                StartCoroutine(WaitForFirstTouch());
            }
            else if (m_rig.transform.eulerAngles.z > 345)
            {
                m_rig.velocity = Vector2.zero;
                Add1Point();
                StartCoroutine(WaitForFirstTouch());
            }
            else
            {
                textPoint.text = "0";
                Util.SetLastScore(point);
                ShowAds();
                yield return new WaitForSeconds(0.5f);

                Util.ReloadLevel();
            }
        }
        public void ShowAds()
        {
            // With the default threshold of 5, the fifth game over logs the messages and resets
            // the count to 0, and earlier ones store the increased count.
            int gameOver = PlayerPrefs.GetInt("GAMEOVER_COUNT", 0);
            gameOver++;
            if (gameOver >= numberOfPlayToShowInterstitial)
            {
                Debug.LogWarning("To show ads, please have a look to Very Simple Ad on the Asset Store, or go to this link: " + VerySimpleAdsURL);
                Debug.LogWarning("Very Simple Ad is already implemented in this asset");
                Debug.LogWarning("Just import the package and you are ready to use it and monetize your game!");
                Debug.LogWarning("Very Simple Ad : " + VerySimpleAdsURL);
                PlayerPrefs.SetInt("GAMEOVER_COUNT", 0);
            }
            else
            {
                PlayerPrefs.SetInt("GAMEOVER_COUNT", gameOver);
            }
            PlayerPrefs.Save();
        }
    }
}
