/*
 * Binds a panel of controls to the object in GlobalData.objHPGameObject. Width and long sliders
 * set its scale; input fields mirror them and buttons step them by 10. A constraint toggle holds
 * their ratio in fscale, the stretch and tiled toggles call MaterialOperation.ResetScript, and the
 * delete button hides the object. OpenHPWindow loads the object's values with isSetWindow set, so
 * the listener callbacks it triggers neither write back nor rescale.
 */
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class HPFuntion : MonoBehaviour {
	
		public Toggle toggleScaleConstraint;  //形状约束
		public InputField inputFieldWidth;
		public InputField inputFieldLong;
		public Button buttonWidthLessen;
		public Button buttonWidthAdd;
		public Button buttonLongLessen;
		public Button buttonLongAdd;
		public Toggle toggleStretch; //拉伸
		public Toggle toggleTiled;  //平铺

        /// <summary>
        /// Width divided by long, taken when the constraint is switched or the window opens. For
        /// example, 1200 and 800 give 1.5. With the constraint on, this ratio keeps the other
        /// slider in step.
        /// </summary>
        public float fscale = 1.0f;
		public Slider sliderWidth;
		public Slider sliderLong;
		public Button buttonDeleteHP;
        public static int intSize_Width = 1000;
        public static int intSize_Long = 1000;
        bool isSetWindow = false;	//是否正在设置弹窗

		

		void Start () {
			
				// All size edits end up as slider changes, and SetSliderWidth and SetSliderLong
				// apply them.
				toggleScaleConstraint.onValueChanged.AddListener(SetScaleConStraint);
				inputFieldWidth.onEndEdit.AddListener(SetInputFieldWidth);
				inputFieldLong.onEndEdit.AddListener(SetInputFieldLong);
				buttonWidthLessen.onClick.AddListener(SetButtonWidthLessen);
				buttonWidthAdd.onClick.AddListener(SetButtonWidthAdd);
				buttonLongLessen.onClick.AddListener(SetButtonLongLessen);
				buttonLongAdd.onClick.AddListener(SetButtonLongAdd);
				toggleStretch.onValueChanged.AddListener(SetToggleStretch);
				toggleTiled.onValueChanged.AddListener(SetToggleTiled);
				sliderWidth.onValueChanged.AddListener(SetSliderWidth);
				sliderLong.onValueChanged.AddListener(SetSliderLong);
				buttonDeleteHP.onClick.AddListener(SetButtonDeleteHP);
                toggleScaleConstraint.isOn = false; //性状约束 默认关
		}
		
		void OnDisable(){
		}

		public void SetScaleConStraint(bool value){   //形状约束
				
            if (isSetWindow == false)
            {
                if (GlobalData.objHPGameObject != null)
                {
                    GlobalData.objHPGameObject.GetComponent<MaterialOperation>().boolScaleConstraint = value;
                }

                // The ratio is computed even when no object is selected.
                fscale = sliderWidth.value / sliderLong.value;

            }
		}
		
		public void SetInputFieldWidth(string value){
				// float.Parse throws on text that is not a number. A valid value is clamped by the
				// slider and then reaches SetSliderWidth.
				sliderWidth.value = float.Parse (value);

		}
		
		public void SetInputFieldLong(string value){
				sliderLong.value = float.Parse (value);
		}
		
		public void SetButtonWidthLessen(){
				// The slider clamps the result to its range.
				sliderWidth.value -= 10;
        }
		
		public void SetButtonWidthAdd(){
				sliderWidth.value += 10;
        }
		
		public void SetButtonLongLessen(){
				sliderLong.value -= 10;
        }

		public void SetButtonLongAdd(){ 
				sliderLong.value += 10;
        }

		public void SetToggleStretch(bool value){
				//拉伸
				if(GlobalData.objHPGameObject != null){
						// It acts only when the toggle turns on, so switching modes calls
						// ResetScript once and not for the toggle turning off.
						if(value == true && isSetWindow == false){
						GlobalData.objHPGameObject.GetComponent<MaterialOperation>().ResetScript (true);
					}
				}
				
		}
		
		public void SetToggleTiled(bool value){
				//平铺
				if(GlobalData.objHPGameObject != null){
						if(value == true && isSetWindow == false){
								GlobalData.objHPGameObject.GetComponent<MaterialOperation>().ResetScript (false);
						}
				}
		}
		
		public void SetSliderWidth(float value){
				// The text is taken from the slider, not from the argument.
				inputFieldWidth.text = sliderWidth.value.ToString ();
                Debug.Log(sliderWidth.value + "  " + inputFieldWidth.text + " " + sliderLong.value);
				if(toggleScaleConstraint.isOn == true){
						// If width is 1500 and fscale is 1.5, long becomes 1000. That fires
						// SetSliderLong, which writes width back as 1000 × 1.5, so SetSize can run
						// from both callbacks.
						sliderLong.value = sliderWidth.value /fscale;
				}

				if(isSetWindow == false) 
						SetSize ();

		}
		
		public void SetSliderLong(float value){
				inputFieldLong.text = sliderLong.value.ToString ();
				if(toggleScaleConstraint.isOn == true){
					sliderWidth.value = sliderLong.value * fscale;
				}

				if(isSetWindow == false) 
						SetSize ();

		}

		public void SetButtonDeleteHP(){
				if (GlobalData.objHPGameObject != null) {
						RepealControl.AddAction (OperationClassify.DeleteHP, GlobalData.objHPGameObject, default(ProductShowStruct), false, default(Vector3), default(Vector3), true); //加入撤销栈
                        
                        // 标志物体不再使用
                        GlobalData.objHPGameObject.GetComponent<InfoRecord>().OnDoNotShow();

						// The object is deactivated, not destroyed. UnloadUnusedAssets then frees
						// any assets nothing else references.
						GlobalData.objHPGameObject.SetActive (false);
						Resources.UnloadUnusedAssets ();
				}
				
				// The close message is sent up the hierarchy even when no object was selected.
				SendMessageUpwards("CloseHPWindow");
		}

		public void OpenHPFuntion(){
			toggleScaleConstraint.isOn = false;
			// If the values change, these slider writes fire SetSize on the current object.
			sliderWidth.value = 1000;
			sliderLong.value = 1000;

			toggleStretch.isOn = true;
            fscale = 1.0f;
		}

		public void CloseHPFuntion(){
				MasterControl.boolHPButton = false;
		}

		public void OpenHPWindow(){

				// Set for the whole load, so the callbacks fired below skip SetSize, the
				// ResetScript calls and the ratio update.
				isSetWindow = true;
				if(GlobalData.objHPGameObject != null){
						MaterialOperation materialOperation = GlobalData.objHPGameObject.GetComponent<MaterialOperation>();
						// 约束先关，滑块载入本花片的宽高时不按上一个花片的比例互相改写；比例算好后再按花片设回
						toggleScaleConstraint.isOn = false;
						// A local scale of 1.2 loads as 1200.
						sliderWidth.value = GlobalData.objHPGameObject.transform.localScale.x * 1000;
						sliderLong.value = GlobalData.objHPGameObject.transform.localScale.y * 1000;
						inputFieldWidth.text = sliderWidth.value.ToString();
						inputFieldLong.text = sliderLong.value.ToString ();
                        // The ratio comes from the loaded sizes before the object's own constraint
                        // flag is restored.
                        fscale = sliderWidth.value / sliderLong.value;
                        Debug.Log(sliderWidth.value + "   " + sliderLong.value);
						toggleScaleConstraint.isOn = materialOperation.boolScaleConstraint;
						// A huapian model opens in stretch mode, and any other model opens in
						// tiled mode.
						if(materialOperation.classify_model == Classify_Model.huapian){
								toggleStretch.isOn = true;
								toggleTiled.isOn = false;
						}
						else{
					
								toggleStretch.isOn = false;
								toggleTiled.isOn = true;
						}
				}
        
				
				gameObject.SetActive (true);
				isSetWindow = false;
		}
	
		public void SetSize(){
			if(GlobalData.objHPGameObject != null){
				
						// Scale x is width × MeshScale ÷ 1000 ÷ mesh width. For example, width
						// 1000, MeshScale 1 and a mesh 2 wide give 0.5. Y works the same way with
						// long and the mesh height.
						GlobalData.objHPGameObject.transform.localScale = new Vector3(sliderWidth.value * GlobalData.objHPGameObject.GetComponent<MaterialOperation>().MeshScale/1000/GlobalData.objHPGameObject.GetComponent<MeshFilter>().mesh.bounds.size.x,sliderLong.value * GlobalData.objHPGameObject.GetComponent<MaterialOperation>().MeshScale/GlobalData.objHPGameObject.GetComponent<MeshFilter>().mesh.bounds.size.y/1000,1);
						// In tiled mode, ResetScript(false) runs again after each resize.
						if(toggleStretch.isOn == false){
							GlobalData.objHPGameObject.GetComponent<MaterialOperation>().ResetScript(false);
					}
				}
				// After every resize, even with no object, the product selection is cancelled and
				// GlobalData.texCurrentProduct is cleared.
				MasterControl.CancelSelectProduct ();
				GlobalData.texCurrentProduct = null;
		}
}
