/*
 * Collects the value of packets delivered by QueuePacket messages, both per currency and in total,
 * shows the total on a label, and grows as the total rises. When the total passes
 * Settings.MaxCashForWallet it announces a win and, after Settings.DelayInbetweenWinAndNextScene,
 * loads the next scene. A static flag shared by all wallets stops every wallet from counting once
 * any one wins.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Types;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Wallet : MonoBehaviour 
{
    protected Dictionary<CurrencyType, float> Coins = new Dictionary<CurrencyType, float>();
    public float CashValue;
    public AudioClip GetMoneySound;
    public AudioClip WinnerSound;
    public TextMesh ValueLabel;

    public AudioSource moneySource;
    public AudioSource winnerSource;

    /// <summary>
    /// Static, so it is shared by every Wallet and survives scene loads; Update clears it just
    /// before loading the next scene.
    /// </summary>
    static bool _STATIC_WinConditionCalled = false;

    /// <summary>
    /// Only the winning wallet sets a real time here; the others keep MaxValue, so only the
    /// winner's Update loads the scene.
    /// </summary>
    DateTime dateTimeToLoadNextScene = DateTime.MaxValue;

	protected void QueuePacket (Packet packetScript) 
    {
        if (_STATIC_WinConditionCalled)
        {
            return;  // Don't track any more packets
        }

        var currencyType = packetScript.CurrencyType;
        var cryptoValue = packetScript.CryptoValue;

        if (Coins.ContainsKey(currencyType))
        {
            Coins[currencyType] = Coins[currencyType] + cryptoValue;
        }
        else
        {
            Coins.Add(currencyType, cryptoValue);
        }

        this.CashValue = this.CashValue + cryptoValue;

        // update text
        ValueLabel.text = "$" + Math.Round(CashValue, 3).ToString();

        if (this.CashValue > Settings.MaxCashForWallet)
        {
            ValueLabel.text += " WINS!!!";
            // With the default settings, a total that goes from 98 to 101 prints "$101 WINS!!!"
            // and loads the next scene 5 seconds later.
            dateTimeToLoadNextScene = DateTime.Now + Settings.DelayInbetweenWinAndNextScene;
            _STATIC_WinConditionCalled = true;
            winnerSource.Play();
        }
        moneySource.Play();
	}
	
    void Start()
    {

    }

	// Update is called once per frame
	void Update () 
    {
        // Mathf.Lerp clamps its factor to 0..1, so a total of 50 gives scale 1.5 and any total
        // above 100 stays at 2.
        var scaleMultiplier = Mathf.Lerp(1, 2, CashValue / Settings.MaxCashForWallet);
        this.transform.localScale = new Vector3(scaleMultiplier, scaleMultiplier, 1);

        if (_STATIC_WinConditionCalled && DateTime.Now > dateTimeToLoadNextScene)
        {
            _STATIC_WinConditionCalled = false;

            // Load next level
            var sceneIndex = SceneManager.GetActiveScene().buildIndex + 1;
            // After the last scene in the build settings, play wraps around to scene 0.
            if (sceneIndex >= SceneManager.sceneCountInBuildSettings)
            {
                sceneIndex = 0;
            }

            SceneManager.LoadScene(sceneIndex);
        }
	}
}
