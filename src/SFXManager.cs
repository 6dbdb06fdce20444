/*
 * Plays one-shot sound effects at the main camera's position, keyed by SFXKey. Awake publishes the
 * instance through shared and stores the camera transform. Start restores the on/off setting and
 * loads the clips, and Update must then run every frame to drive the two SFXInfo timer lists. play
 * skips a key already played within the last 0.1 seconds. playWithDelay queues a key whose
 * countdown, once expired in Update, goes through play, so the on/off switch and that repeat guard
 * apply again when it fires.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class SFXManager
{
    public static SFXManager shared;

    /// <summary>
    /// Pending entries from playWithDelay; Update plays and removes each one whose timer has run
    /// out.
    /// </summary>
    public ArrayList pDelayedSFXs_ = new ArrayList();
    /// <summary>
    /// Recently played keys, each with a 0.1 second timer; while a key is listed here play ignores
    /// it, and Update drops the entry once its timer expires.
    /// </summary>
    public ArrayList pPlayedSFX_ = new ArrayList();
    /// <summary>
    /// Indexed by the integer value of SFXKey and filled in initSounds, so play needs Start to have
    /// run first.
    /// </summary>
    public AudioClip[] pSFXs_;

    private bool bOn_;

    public Transform pTransform_;

    public AudioClip[] pSounds_;

    public void Awake()
    {
        shared = this;
        // play reads this transform's position on every call, so sounds are placed wherever the
        // camera is at that moment.
        pTransform_ = Camera.main.transform;
    }

    public void Start()
    {
        // setOn stores the text of bool.ToString, which bool.TryParse reads back; an unparsable
        // value falls back to on and is rewritten, while a missing key means on without saving
        // anything.
        if(PlayerPrefs.HasKey("SFXOn") == true)
        {
            if(!bool.TryParse(LoadingManager.GetPlayerPrefString("SFXOn"), out bOn_))
            {
                Debug.Log("failed fo parse SFX ON");
                bOn_ = true;
                LoadingManager.SetPlayerPrefString("SFXOn", bOn_.ToString());
            }
        }
        else 
        {
            bOn_ = true;
        }

        initSounds();
    }

    public void initSounds()
    {
        // Keys are used directly as indexes, so every SFXKey passed to play must map to a slot
        // below 32.
        pSFXs_ = new AudioClip[32];

        pSFXs_[(int)SFXKey.eAccessory_01] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Accessory_01", typeof(AudioClip));
        // eAccessory_02 gets the same clip as eAccessory_01.
        pSFXs_[(int)SFXKey.eAccessory_02] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Accessory_01", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eBreedingComplete] = (AudioClip)DataManager.GetResource("Sounds/Sfx_BreedingComplete", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eBreedingStart] = (AudioClip)DataManager.GetResource("Sounds/Sfx_BreedingStart", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eBubble_01] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Bubble_01", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eBubble_02] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Bubble_02", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eButtonClick] = (AudioClip)DataManager.GetResource("Sounds/Sfx_ButtonClick", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eBuyLittleFish] = (AudioClip)DataManager.GetResource("Sounds/Sfx_BuyLittleFish", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eCam] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Cam", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eCheer] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Cheer", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eCheerQuest] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Cheer_quest", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eCleanDeco] = (AudioClip)DataManager.GetResource("Sounds/Sfx_CleanDeco", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eClickFish_01] = (AudioClip)DataManager.GetResource("Sounds/Sfx_ClickFish_01", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eClickFish_02] = (AudioClip)DataManager.GetResource("Sounds/Sfx_ClickFish_02", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eClickFish_03] = (AudioClip)DataManager.GetResource("Sounds/Sfx_ClickFish_03", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eCollect_01] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Collect_01", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eCollect_02] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Collect_02", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eEat_1] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Eat_1", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eEat_2] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Eat_2", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eFood] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Food", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eFullGrowth] = (AudioClip)DataManager.GetResource("Sounds/Sfx_FullGrowth", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eGauge_01] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Gauge_01", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eGauge_02] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Gauge_02", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eHappy_01] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Happy_01", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eHappy_02] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Happy_02", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eHappy_03] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Happy_03", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eInactiveButton] = (AudioClip)DataManager.GetResource("Sounds/Sfx_InactiveButton", typeof(AudioClip));
        pSFXs_[(int)SFXKey.ePay] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Pay", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eSplash_01] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Splash_01", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eSplash_02] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Splash_02", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eSplash_03] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Splash_03", typeof(AudioClip));
        pSFXs_[(int)SFXKey.eTouch] = (AudioClip)DataManager.GetResource("Sounds/Sfx_Touch", typeof(AudioClip));
    }

    
    public void Update()
    {
        // Expired entries are collected here and removed after each loop, because removing from an
        // ArrayList while a foreach enumerates it throws InvalidOperationException; the list is
        // cleared and reused for the second pass.
        ArrayList PlayeddSFXs = new ArrayList();

        foreach(SFXInfo pInfo in pDelayedSFXs_)
        {
            // A delayed key fires through play, so if effects are off or the same key played
            // within the last 0.1 seconds it makes no sound, but it is still removed.
            if(pInfo.update() == true)
            {
                play(pInfo.iKey_);
                PlayeddSFXs.Add(pInfo);
            }
        }


        foreach(SFXInfo pInfo in PlayeddSFXs)
        {
            pDelayedSFXs_.Remove(pInfo);
        }

        PlayeddSFXs.Clear();


        foreach(SFXInfo pInfo in pPlayedSFX_)
        {
            if(pInfo.update() == true)
            {
                PlayeddSFXs.Add(pInfo);
            }
        }

        foreach (SFXInfo pInfo in PlayeddSFXs)
        {
            pPlayedSFX_.Remove(pInfo);
        }

        PlayeddSFXs.Clear();
    }

    public void play(SFXKey iKey)
    {
        if(bOn_ == true)
        {
            bool bFind = false;

            // At most one entry per key can exist, because a key is only added when this scan does
            // not find it.
            foreach(SFXInfo pInfo in pPlayedSFX_)
            {
                if(pInfo.iKey_ == iKey)
                {
                    bFind = true;
                    break;
                }
            }

            if (bFind == false)
            {
                AudioSource.PlayClipAtPoint(pSFXs_[(int)iKey], pTransform_.position);

                // The 0.1 second timer is the repeat guard: two play(SFXKey.eTouch) calls in the
                // same frame give one sound, and another call succeeds after roughly six to seven
                // frames at 60 frames per second.
                SFXInfo pInfo = new SFXInfo(iKey, 0.1f);
                pPlayedSFX_.Add(pInfo);
            }
        }
    }

    public void playWithDelay(SFXKey iKey, float fTime)
    {
        // The on/off check runs both here when queuing and again in play when the timer expires.
        if (bOn_ == true)
        {
            SFXInfo pInfo = new SFXInfo(iKey, fTime);
            pDelayedSFXs_.Add(pInfo);
        }
    }

    public void setOn(bool bOn)
    {
        // Saved at once so Start restores it on the next launch; entries already queued stay
        // queued but make no sound while effects are off.
        bOn_ = bOn;
        LoadingManager.SetPlayerPrefString("SFXOn", bOn_.ToString());
    }

    public bool isOn()
    {
        return bOn_;
    }
}

/// <summary>
/// Countdown pairing a key with seconds remaining, used by both lists in SFXManager.
/// </summary>
public class SFXInfo
{
    public SFXKey iKey_;
    public float fTime_;

    public SFXInfo(SFXKey iKey, float fTime)
    {
        iKey_ = iKey;
        fTime_ = fTime;
    }

    public bool update()
    {
        // Reports done only once the time is strictly below zero. With 0.5 seconds and 0.25 per
        // frame, the values go 0.25, then 0.0 (not done), then -0.25 (done) on the third call.
        fTime_ -= Time.deltaTime;
        if(fTime_ < 0.0f)
        {
            return true;
        }

        return false;
    }
}
