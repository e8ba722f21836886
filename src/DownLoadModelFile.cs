/*
 * Loads prefabs from asset bundles in a fixed folder on device storage and places them in the
 * scene at startup. Awake starts three independent coroutines, so the loads run at the same time
 * and can finish in any order. Each coroutine downloads a bundle, instantiates its main asset,
 * parents it and copies layout values from a reference transform. The scanning-line bundle is
 * instantiated twice, once under each parent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DownLoadModelFile : MonoBehaviour
{

    public Transform _ShaiDaFo;
    public Transform _TiaoQiaMu;

    public Transform _ScanningLine1;
    public Transform _ScanningLine2;

    public Transform TangkaPos;
    public Transform TiaoqiamuPos;

    public RectTransform ScanningTangka;
    public RectTransform ScanningTiaoqiamu;

    public string m_PathURL;

    void Awake()
    {
        // Replaces any inspector value, so every bundle is read from this folder.
        m_PathURL = "file:///storage/emulated/0/city_museum/Hiscene_Bundles/";

        StartCoroutine(LoadGameObjectPackedByThemselves("stagwithshadow.assetbundle", _TiaoQiaMu, TiaoqiamuPos));
        StartCoroutine(LoadGameObjectPackedByThemselves("ShaiDaFo_Ani_V01.assetbundle", _ShaiDaFo, TangkaPos));

        StartCoroutine(LoadScanningLinePackedByThemselves("ScanningLine.assetbundle", _ScanningLine1, _ScanningLine2));


    }

    IEnumerator LoadGameObjectPackedByThemselves(string fileName, Transform parent, Transform selfPos)
    {
        WWW bundle = new WWW(m_PathURL + fileName);

        Debug.Log("==========" + m_PathURL + fileName);

        // Suspends until the download finishes. The main asset must be a GameObject, because the
        // result is used below with no check.
        yield return bundle;

        GameObject obj = Instantiate(bundle.assetBundle.mainAsset) as GameObject;
        // The parent is set first, so the local values below are measured relative to the new
        // parent.
        obj.transform.SetParent(parent);
        obj.transform.localPosition = selfPos.transform.localPosition;
        obj.transform.localRotation = selfPos.transform.localRotation;
        obj.transform.localScale = selfPos.transform.localScale;


    }

    IEnumerator LoadScanningLinePackedByThemselves(string fileName, Transform parent1, Transform parent2)
    {
        WWW bundle = new WWW(m_PathURL + fileName);

        Debug.Log("==========" + m_PathURL + fileName);

        yield return bundle;

        // The main asset needs a RectTransform. The copy under parent1 takes ScanningTiaoqiamu's
        // layout, and the copy under parent2 takes ScanningTangka's.
        GameObject obj1 = Instantiate(bundle.assetBundle.mainAsset) as GameObject;
        obj1.transform.SetParent(parent1);
        obj1.GetComponent<RectTransform>().anchoredPosition3D = ScanningTiaoqiamu.anchoredPosition3D;
        obj1.GetComponent<RectTransform>().sizeDelta = ScanningTiaoqiamu.sizeDelta;
        obj1.GetComponent<RectTransform>().localScale = ScanningTiaoqiamu.localScale;


        GameObject obj2 = Instantiate(bundle.assetBundle.mainAsset) as GameObject;
        obj2.transform.SetParent(parent2);
        obj2.GetComponent<RectTransform>().anchoredPosition3D = ScanningTangka.anchoredPosition3D;
        obj2.GetComponent<RectTransform>().sizeDelta = ScanningTangka.sizeDelta;
        obj2.GetComponent<RectTransform>().localScale = ScanningTangka.localScale;
    }





}
