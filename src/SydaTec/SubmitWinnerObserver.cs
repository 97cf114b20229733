/*
 * Receives a Java winner callback through AndroidJavaProxy and hands its flag to the shared NSDK
 * instance.
 */
using UnityEngine;

namespace SydaTec
{
    public class SubmitWinnerObserver : AndroidJavaProxy
    {
        //Create a javaproxy
        public SubmitWinnerObserver() : base("in.co.cc.nsdk.rewardmerchandise.SubmitWinnerListener")
        {
            Debug.Log("SubmitWinnerObserver constructor");
        }

        /// <summary>
        /// The name must match the Java interface method.
        /// </summary>
        public void onWinnerDeclared(bool isWinnerDeclared)
        {
            NSDK.instance.onWinnerDeclared(isWinnerDeclared);
        }
    }
}
