/*
 * Shows one of two QR images by system language: qrWechat for Chinese or ChineseSimplified,
 * qrFacebook for every other language. Both are hidden first, so exactly one ends up visible.
 */
using UnityEngine;

public class QRSwitch : MonoBehaviour
{
    [SerializeField]
    private GameObject qrWechat;
    [SerializeField]
    private GameObject qrFacebook;

    private GameObject curQr;

    void Start()
    {
        qrWechat.gameObject.SetActive(false);
        qrFacebook.gameObject.SetActive(false);
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            curQr = qrWechat;
        }
        else
        {
            curQr = qrFacebook;
        }

        curQr.gameObject.SetActive(true);
    }
}
