/*
 * Records usage statistics in an XML file under GlobalData.outerWritePath: per day, the clicks and
 * time for each scene, the clicks for each product, and the app starts and total time. Start loads
 * the file or builds an empty tree with the three group elements. The Record methods only edit
 * that tree, so nothing reaches disk until the app is paused or quits. The Record methods need
 * Start to have run, since the tree is null before that.
 */
using UnityEngine;
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using FenmeLix;

public class Listening : MonoBehaviour
{
	private const string ATTRIBUTE_ID = "ID";
	private const string ATTRIBUTE_CLICK = "Click";
	private const string ATTRIBUTE_DAY = "Day";
	private const string ATTRIBUTE_TIMEUSE = "TimeUse";
	private const string ELEMENT_ROOT = "Root";
	private const string ELEMENT_SCENCEINFO_ALL = "Scenes";
	private const string ELEMENT_PRODUCTINFO_ALL = "Products";
	private const string ELEMENT_TIME_ALL = "Softs";
	private const string ELEMENT_SCENCEINFO = "Scene";
	private const string ELEMENT_PRODUCTINFO = "Product";
	private const string ELEMENT_TIME = "Soft";
	private string sXmlPath;
	private XElement rootElement;
	private string sToday;
	private int nRecordedTime;
	// Use this for initialization
	void Start ()
	{
		// The day key has no zero padding, so month 3, day 5 ends in "-3-5", and rows are matched
		// on this exact string. The key is fixed at Start, so a session that runs past midnight
		// keeps counting into its starting day.
		sToday = System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day;
		sXmlPath = GlobalData.outerWritePath + FenmeLix.APIHelper.strProfileUeserLog;
		if (System.IO.File.Exists (sXmlPath)) {
			rootElement = XElement.Load (sXmlPath);
		} else {
			rootElement = new XElement (ELEMENT_ROOT, 
			                            new XElement (ELEMENT_SCENCEINFO_ALL), 
			                            new XElement (ELEMENT_PRODUCTINFO_ALL), 
			                            new XElement (ELEMENT_TIME_ALL));
		}
		RecordTimeUse ((int)Time.time, true);
	}
	
	void OnApplicationPause ()
	{
		if (rootElement != null) {
			// Time.time counts from the start of the app, so each pause adds only the time since the
			// last save. For example, pausing at 60 s and again at 90 s adds 90.
			RecordTimeUse ((int)Time.time - nRecordedTime, false);
			// Moves the mark so the next pause or the quit counts only the seconds after this
			// save.
			nRecordedTime = (int)Time.time;
			rootElement.Save (sXmlPath);
		}
	}
	
	void OnApplicationQuit ()
	{
		if (rootElement != null) {
			RecordTimeUse ((int)Time.time - nRecordedTime, false);
			rootElement.Save (sXmlPath);
		}
	}
	
	public void RecordScenceUse (int _value, int _timeUse)
	{
		var vEleScence = rootElement.Element (ELEMENT_SCENCEINFO_ALL);
		for (int i = 0; i < vEleScence.Elements ().Count (); i++) {
			var temp = vEleScence.Elements ().ElementAt (i);
			// There is one row per scene and day, so the same scene on a new day gets a new row;
			// int.Parse throws if an attribute isn't a number.
			if (int.Parse (temp.Attribute (ATTRIBUTE_ID).Value) == _value && temp.Attribute (ATTRIBUTE_DAY).Value.Equals (sToday)) {
				// Example: Click 4 and TimeUse 120 with _timeUse 30 become 5 and 150.
				var nClick = int.Parse (temp.Attribute (ATTRIBUTE_CLICK).Value) + 1;
				var nTimeUse = int.Parse (temp.Attribute (ATTRIBUTE_TIMEUSE).Value) + _timeUse;
				temp.SetAttributeValue (ATTRIBUTE_CLICK, nClick);	
				temp.SetAttributeValue (ATTRIBUTE_TIMEUSE, nTimeUse);	
				return;
			}
		}
		vEleScence.Add (new XElement (ELEMENT_SCENCEINFO, 
		                              new XAttribute (ATTRIBUTE_ID, _value), 
		                              new XAttribute (ATTRIBUTE_DAY, sToday), 
		                              new XAttribute (ATTRIBUTE_CLICK, 1), 
		                              new XAttribute (ATTRIBUTE_TIMEUSE, _timeUse)));
	}
	
	public void RecordProductUse (string _value)
	{
		var eProduct = rootElement.Element (ELEMENT_PRODUCTINFO_ALL);
		for (int i = 0; i < eProduct.Elements ().Count (); i++) {
			var temp = eProduct.Elements ().ElementAt (i);
			// Product IDs are compared as strings, unlike scene IDs, which are parsed to int.
			if (temp.Attribute (ATTRIBUTE_ID).Value.Equals (_value) && temp.Attribute (ATTRIBUTE_DAY).Value.Equals (sToday)) {
				var nClick = int.Parse (temp.Attribute (ATTRIBUTE_CLICK).Value) + 1;
				temp.SetAttributeValue (ATTRIBUTE_CLICK, nClick);
				return;
			}
		}
		eProduct.Add (new XElement (ELEMENT_PRODUCTINFO, 
		                            new XAttribute (ATTRIBUTE_ID, _value), 
		                            new XAttribute (ATTRIBUTE_DAY, sToday), 
		                            new XAttribute (ATTRIBUTE_CLICK, 1)));
	}
	
	public void RecordTimeUse (int _timeUse, bool _bIsStartApp)
	{
		var eTime = rootElement.Element (ELEMENT_TIME_ALL);
		for (int i = 0; i < eTime.Elements ().Count (); i++) {
			var temp = eTime.Elements ().ElementAt (i);
			if (temp.Attribute (ATTRIBUTE_DAY).Value.Equals (sToday)) {
				// Only the startup call counts a start; pause and quit only add time.
				if (_bIsStartApp) {
					var nStartup = int.Parse (temp.Attribute (ATTRIBUTE_CLICK).Value) + 1;
					temp.SetAttributeValue (ATTRIBUTE_CLICK, nStartup);
				}
				var nTimeUse = int.Parse (temp.Attribute (ATTRIBUTE_TIMEUSE).Value) + _timeUse;
				temp.SetAttributeValue (ATTRIBUTE_TIMEUSE, nTimeUse);
				return;
			}
		}
		// A new row starts Click at 1, which counts the start when Start creates the row.
		eTime.Add (new XElement (ELEMENT_TIME, 
		                         new XAttribute (ATTRIBUTE_DAY, sToday), 
		                         new XAttribute (ATTRIBUTE_TIMEUSE, _timeUse), 
		                         new XAttribute (ATTRIBUTE_CLICK, 1)));
	}
}
