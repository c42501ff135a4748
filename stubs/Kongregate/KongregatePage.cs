// Stands in for the Kongregate web page that hosts the browser build (portal sign-in and billing): answers Application.ExternalEval/ExternalCall.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;

namespace Kongregate
{
	public static class KongregatePage
	{
		/// <summary>Tests only: make the portal's purchase dialog answer paid.</summary>
		public static bool PurchasesSucceed = false;
		/// <summary>Every script evaluated and function called on the page, in order.</summary>
		public static List<string> Calls = new List<string>();

		static string loginObject, loginMethod;

		static readonly Regex SendMessageCall = new Regex(@"SendMessage\(\s*'([^']*)'\s*,\s*'([^']*)'");

		public static void Eval(string js)
		{
			Calls.Add(js.Trim());
			Match m = Regex.Match(js, @"kongregateUnitySupport\.initAPI\(\s*'([^']*)'\s*,\s*'([^']*)'\s*\)");
			if (m.Success)
			{
				Answer(m.Groups[1].Value, m.Groups[2].Value, User);
			}
			else if (js.Contains("addEventListener('login'"))
			{
				// The page resends the user to this object when the player signs in on the portal (SignIn).
				m = SendMessageCall.Match(js);
				loginObject = m.Groups[1].Value;
				loginMethod = m.Groups[2].Value;
			}
			else if (js.Contains("kongregate.mtx.purchaseItems("))
			{
				// The callback's first SendMessage is its success branch, the one after "else" its failure branch.
				int otherwise = js.IndexOf("else");
				Match branch = SendMessageCall.Matches(js).Cast<Match>().First(s => (s.Index < otherwise) == PurchasesSucceed);
				Answer(branch.Groups[1].Value, branch.Groups[2].Value, "");
			}
		}

		public static void Call(string fn, object[] args)
		{
			Calls.Add(fn + "(" + string.Join(", ", args.Select(a => JsonConvert.SerializeObject(a))) + ")");
		}

		/// <summary>The player signs in on the portal as "id|name|token": the page's login listener, if the game added one, gets the user.</summary>
		public static void SignIn(string user)
		{
			if (loginObject != null) Answer(loginObject, loginMethod, user);
		}

		/// <summary>Tests: back to no calls, no listener, unpaid purchases.</summary>
		public static void Reset()
		{
			PurchasesSucceed = false;
			Calls.Clear();
			loginObject = null;
			loginMethod = null;
		}

		static string User
		{
			get
			{
				string user = Environment.GetEnvironmentVariable("KONGREGATE_USER");
				return string.IsNullOrEmpty(user) ? "0|Guest|" : user;
			}
		}

		static void Answer(string objectName, string method, string arg)
		{
			HeadlessPlayer.Post(() =>
			{
				GameObject target = HeadlessPlayer.Find(objectName);
				if (target == null) Debug.Log("SendMessage: object " + objectName + " not found!");
				else target.SendMessage(method, arg);
			});
		}
	}
}
