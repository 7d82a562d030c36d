/*
 * Sizes a native-ad area inside a container that Unity UI lays out. The first Layout converts a
 * banner height in screen pixels to canvas units and gives it to the "BannerHeight" child's
 * LayoutElement. It then forces a rebuild and sets an AspectRatioFitter under the "NativeAD" child
 * so the ad box fits that space at the given aspect. The second Layout does the same arithmetic on
 * the container rect. Instead of changing any UI, it returns the fitted area as a screen rect
 * through its out parameter.
 */
using UnityEngine;
using UnityEngine.UI;

public static class AdLayoutHelper
{
    public static void Layout(RectTransform adContainerTr, float aspect, float bannerHeightInPx)
    {
        RectTransform adTr = adContainerTr.FindChild("NativeAD") as RectTransform;
        RectTransform bannerHeightTr = adContainerTr.FindChild("BannerHeight") as RectTransform;

        //1: convert unit from meter to dp/pt

        Canvas rootCanvas = GameUtil.GetRootCanvas(adContainerTr);
        Vector2 canvasSize = rootCanvas.GetComponent<RectTransform>().sizeDelta;

        // Canvas height divided by screen pixel height gives canvas units per pixel. With a
        // 1920-unit canvas on a 960-pixel screen, a 100-pixel banner becomes 200 units.
        float scaleMeterToDp = canvasSize.y / Screen.height; //assume only support vertical
        float bannerHeightInMeter = bannerHeightInPx * scaleMeterToDp;

        bannerHeightTr.GetComponent<LayoutElement>().preferredHeight = bannerHeightInMeter;


        // The rebuild has to happen here so that the NativeAD rect read below already reflects the
        // new banner height. Without it, adTr.rect still holds the previous layout size.
        LayoutRebuilder.ForceRebuildLayoutImmediate(adContainerTr); //超重要加上去后ad connetor的大小才是自动调整对齐了的被人拉伸过后的大小


        //2: the rest part of layout is calculating the banner container part

        Vector2 adSize = adTr.rect.size;
        float adAspect = adSize.x / adSize.y;

        AspectRatioFitter fitter = adTr.GetComponentInChildren<AspectRatioFitter>();
        RectTransform fitterTr = fitter.GetComponent<RectTransform>();
        fitter.aspectRatio = aspect;

        // Example: an 800x400 area (aspect 2) with aspect 1.5 takes this branch. The fitter keeps
        // height 400 and sets width to 600, and the zeroed anchored position below keeps it
        // centred.
        if (adAspect >= aspect) //宽大于指定比例
        {
            fitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
            fitterTr.sizeDelta = new Vector2(0, adTr.rect.size.y);
        }
        else
        {
            fitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            fitterTr.sizeDelta = Vector2.zero;
        }

        fitterTr.anchoredPosition = Vector2.zero;

        LayoutRebuilder.ForceRebuildLayoutImmediate(adTr); //不用更外层的container重erebuild了, 在上面设置好所需sizedelta后rebuild下ad即可
    }


    //padding的意义为banner顶部和安全区的padding
    public static void Layout(RectTransform adContainerTr, float aspect,float bannerHeightInPx, float padding, out Rect adRect)
    {
        float screenAdOffset = 0;

        Canvas rootCanvas = GameUtil.GetRootCanvas(adContainerTr);
        Vector2 canvasSize = rootCanvas.GetComponent<RectTransform>().sizeDelta;

        float scaleMeterToDp = canvasSize.y / Screen.height; //assume only support vertical
        screenAdOffset = bannerHeightInPx * scaleMeterToDp + padding;


        Rect canvasRect = adContainerTr.rect; //用rootCanvasTr.rect简直丑陋T_T不能获得正确的rect
        Rect newAdRect = canvasRect;
        newAdRect.yMin += screenAdOffset;
        float containerAspect = newAdRect.width / newAdRect.height;
        adRect = newAdRect;

        // An aspect of 0 skips fitting and returns the whole area above the offset. Otherwise the
        // rect is trimmed on whichever axis overflows.
        if (aspect != 0 && containerAspect != aspect) //容器超出排版限制，做溢出修复
        {
            // Example: a 1080x1920 container with a 120 offset leaves 1080x1800 (aspect 0.6). A
            // target of 0.5 gives width 900, placed 450 either side of the centre.
            if (containerAspect > aspect) //宽度过大，重新计算Fit宽度
            {
                adRect.width = aspect * newAdRect.height;
                var tempPos = adRect.position;
                tempPos.x = newAdRect.center.x - adRect.width / 2;
                adRect.position = tempPos;
            }
            else //高度过大，重新计算Fit高度
            {
                adRect.height = newAdRect.width / aspect;
                var tempPos = adRect.position;
                // The shortened rect keeps its top edge, so the leftover space ends up just above
                // the offset strip.
                tempPos.y = newAdRect.yMax - adRect.height;
                adRect.position = tempPos;
            }
        }

        adRect.position = adContainerTr.TransformPoint(adRect.position);
        adRect.size = adContainerTr.TransformVector(adRect.size);

        adRect = GameUtil.GetScreenRect(adRect, rootCanvas.worldCamera);
    }
}
