/*
 * Animates a running counter: AddNum raises the target total, and Update moves numCount toward it
 * each frame. Reset sets the counter, the target and the last step to one value at once.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class _TextCountNumber : MonoBehaviour
{
    private int numCount;
    private int totalNum;
    private int lastNumCount;
    private float lastAddNumTime;

    public void Reset(int _defaultNum)
    {
        numCount = _defaultNum;
        totalNum = _defaultNum;
        lastNumCount = _defaultNum;
    }

    public void AddNum(int numAdd)
    {
        totalNum += numAdd;
    }

    private void Awake()
    {
        numCount = 0;
        totalNum = 0;
        lastNumCount = 0;
    }

    private void Update()
    {
        if (totalNum != numCount) {
            // Decreases snap straight to the new total.
            if (totalNum < numCount) {
                numCount = totalNum;
            }
            else {
                int totalLeft = totalNum - numCount;
                // Gaps under 10 close in a single frame; for example, 95 to 100 jumps by 5.
                if (totalLeft < 10) {
                    numCount += totalLeft;
                }
                else {
                    // The step ratio grows from 0.1 to 0.9 as the counter nears the total. For
                    // example, numCount 50 of 100 gives 0.1 + 0.8 * 0.5 = 0.5, so valueDef is 50
                    // and the step is 50 minus lastNumCount.
                    float tRatio = 0.1f + 0.8f * ((float)numCount / totalNum);
                    int valueDef = (int)(totalNum * tRatio);
                    int value = valueDef - lastNumCount;
                    if (value <= 0) {
                        value = (int)(totalLeft * tRatio);
                    }
                    while (true) {
                        if (value <= 0) {
                            break;
                        }
                        int valuePow = (int)Mathf.Pow(10f, (float)JDUtils.StringLength(value.ToString()));
                        numCount += valuePow;
                        value -= valuePow;
                        // Clamp so the digit-sized increments never overshoot the total.
                        if (numCount > totalNum) {
                            numCount = totalNum;
                            break;
                        }
                    }
                    lastNumCount = numCount;
                }
            }
        }
    }
}
