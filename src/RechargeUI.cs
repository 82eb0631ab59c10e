/*
 * Recharge screen that binds a back button and four purchase buttons, and maps each purchase
 * button to a payment request. It credits gold when the payment callback reports success. The
 * handler is installed with HEGspKit in Start, so it is only in place after this screen has
 * started once. The purchase id sent in OnClick comes back in the callback message and picks the
 * gold amount.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RechargeUI : BaseUI
{
    [SerializeField]
    private Button m_BtnBack;
    [SerializeField]
    private Button m_BuyGoldBold01;
    [SerializeField]
    private Button m_BuyGoldBold02;
    [SerializeField]
    private Button m_BuyGoldBold03;
    [SerializeField]
    private Button m_BuyGoldBold04;

    void Start()
    {
        BindBtnClickEvent(m_BtnBack);
        BindBtnClickEvent(m_BuyGoldBold01);
        BindBtnClickEvent(m_BuyGoldBold02);
        BindBtnClickEvent(m_BuyGoldBold03);
        BindBtnClickEvent(m_BuyGoldBold04);

        //buy event register
        HEGspKit.PaymentComplete = PaymentComplete;
    }

    /// <summary>
    /// Captures the button in a closure so one OnClick method can dispatch on which button was
    /// pressed.
    /// </summary>
    private void BindBtnClickEvent(Button button)
    {
        button.onClick.AddListener(delegate()
        {
            OnClick(button);
        });
    }

    private void OnClick(Button sender)
    {
        HESingleton<SoundManager>.Instance.ClickButton();
        // Buttons are matched by GameObject name, not by field, so renaming a button in the scene
        // disconnects it from its case.
        switch (sender.name)
        {
            case "BtnBack":
                HESingleton<UIManager>.Instance.PrevUI();
                break;
            case "BtnRecharge1":
                HEGspKit.RequestPayment("mosquitomustdie_iap001");
                break;
            case "BtnRecharge2":
                HEGspKit.RequestPayment("mosquitomustdie_iap002");
                break;
            case "BtnRecharge3":
                HEGspKit.RequestPayment("mosquitomustdie_iap003");
                break;
            case "BtnRecharge4":
                HEGspKit.RequestPayment("mosquitomustdie_iap004");
                break;
        }
    }

    public override void ShowUI(params object[] param)
    {
        gameObject.SetActive(true);
    }

    public override void HideUI(params object[] param)
    {
        gameObject.SetActive(false);
    }

    void PaymentComplete(object sender, HEGameLibEventArgs e)
    {
        // The message is read as "purchaseId,result": the part before the first comma is the id
        // and the next part is the outcome.
        string[] msgParams = e.Message.Split(new char[] { ',' });
        string purchaseId = msgParams[0];
        string result = msgParams[1];

        if (result == "Success")
        {
            float goldCount = 0;

            // These ids must match the ones requested in OnClick. For example, the third button's
            // id yields 3200 gold. An id not listed here leaves goldCount at 0, but IsPurchased is
            // still set.
            switch (purchaseId)
            {
                case "mosquitomustdie_iap001":
                    goldCount = 400;
                    break;
                case "mosquitomustdie_iap002":
                    goldCount = 1000;
                    break;
                case "mosquitomustdie_iap003":
                    goldCount = 3200;
                    break;
                case "mosquitomustdie_iap004":
                    goldCount = 7200;
                    break;
            }

            LocalDataManager.Instance.AddGoldCount(goldCount);
            LocalDataManager.Instance.IsPurchased = true;
        }
        else if (result == "IapConfigSuccess")
        {
            //do nothing
        }
        else if (result == "Error")
        {
            //do nothing
        }
    }
}
