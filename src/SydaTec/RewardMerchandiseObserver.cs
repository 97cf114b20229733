/*
 * Lets Android Java code call into C# by implementing a Java callback interface through
 * AndroidJavaProxy; its success and failure callbacks do nothing.
 */
using UnityEngine;

namespace SydaTec
{
    public class RewardMerchandiseObserver : AndroidJavaProxy
    {
        //Create a javaproxy
        public RewardMerchandiseObserver() : base("in.co.cc.nsdk.rewardmerchandise.RewardMerchandiseCallback")
        {
            Debug.Log("RewardMerchandiseObserver constructor");
        }

        public void onSuccess()
        {
        }

        public void onFailure(string startDate, string endDate, long remainingTime)
        {
        }
    }
}
