/*
 * Unity component that caches its Rigidbody when awakened, moves its GameObject to the world
 * origin on Start, and raises a click event from a private helper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TaldeNor.CodeTemplates
{
  public class
  ClassSample : MonoBehaviour
  {
      /// <summary>
      /// SerializeField lets Unity show and save this private value in the Inspector.
      /// </summary>
      [SerializeField]
      private int _varVisibleInEditor;

      private int _myVar;

      /// <summary>
      /// Backed by _myVar, so writes here are what reads of _myVar see.
      /// </summary>
      public Int32 MyProperty
      {
          get { return _myVar; }
          set { _myVar = value; }
      }

      public Int32 MyOtherProperty { get; set; }

      private Rigidbody _rigidBody;

      public delegate void ClickEventHandler(Int32 x, Int32 y);
      public event ClickEventHandler OnClick;

      public delegate void LoadingFinishedCallback();

      struct HttpResultData
      {
          public int ResultCode { get; set; }
      };

      void Awake()
      {
          // Cached once in Awake, which Unity calls before Start; GetComponent gives null when no
          // Rigidbody is attached.
          _rigidBody = GetComponent<Rigidbody>();
      }

      void Start()
      {
          // The GameObject's own transform, so the position is reset with or without a Rigidbody.
          transform.position = Vector3.zero;
          
      }

      public Int32 MyPublicMethod(Int32 param1, String path)
      {
          for (Int32 i = 0; i < 100; i++)
          {
          }

          var items = new List<Int32>();

          foreach (Int32 item in items)
          {
              Int32 a = item + 3;
          }
          
          return 0;
      }

      void OnObjectLoaded()
      {
          
      }

      void OnWeaponLoadedCallback()
      {
          
      }

      protected Int32 ProtectedMethod(Int32 param1, Int32 param2)
      {
          return 0;
      }

      void PrivateMethod()
      {
          // The null check is needed because invoking an event with no subscribers throws.
          if (OnClick != null) OnClick(0, 0);
      }

      protected enum ProtectedEnum
      {
          Value1,
          Value2
      }
  }
}
