/*
 * Gathers compile-time constants for the Pavilion08 code: four BGM volume levels, layout offsets
 * and grid measures, and atlas resource paths grouped by scene folder. Define declares only public
 * const fields, so there is no state to set up and no call order. The compiler copies each value
 * into every place that names it, so changing a value means recompiling the code that uses it.
 */
namespace Controller.Pavilion08 {
	public class Define {
		/// <summary>
		/// All four BGM levels are 0.4. Pav08Sound.PlayBGM writes whatever volume it is given to
		/// the BGM audio source on every call, even when that clip is already playing. Passing a
		/// different one of these constants therefore changes the level without restarting the
		/// track.
		/// </summary>
		public const float BGM_TITLE_VOLUME = 0.4f;
		public const float BGM_SHOP_VOLUME = 0.4f;
		public const float BGM_COOK_VOLUME = 0.4f;
		public const float BGM_WELCOME_VOLUME = 0.4f;
		
		public const float CAKE_SPREAD_AMOUNT = 1000.0f;	// [cm]
		public const float PLATE_OFFSET_Y = -100.0f;
		
		/// <summary>
		/// The two grid counts give a layout of 5 by 5, that is 25 cells.
		/// </summary>
		public const int ARRANGE_GRID_X = 5;
		public const int ARRANGE_GRID_Y = 5;
		public const float ARRANGE_MAIN_OFFSET_X = 10.0f;
		public const float DISH_SKIMMER_OFFSET_X = -100.0f;
		public const float DISH_SKIMMER_OFFSET_Y = -400.0f;
		/// <summary>
		/// GRIDSIZE and the two GRIDBASE values are float constants written as integer literals,
		/// which C# widens without loss: 200 becomes 200.0f.
		/// </summary>
		public const float GRIDSIZE = 200;
		public const float GRIDBASE_X = -200;
		public const float GRIDBASE_Y = -400;

		/// <summary>
		/// Each atlas path already starts with the Pavilion08 folder and has no extension.
		/// Pav08Sound instead takes bare audio names and prepends that folder itself, so the two
		/// kinds of name are not interchangeable.
		/// </summary>
		public const string PAV08_ATLAS_COMMON = "Pavilion08/Common/Common";
		public const string PAV08_ATLAS_COMMON_MAMA = "Pavilion08/Common/CommonMama";
		public const string PAV08_ATLAS_COMMON_MAMA_NAVI = "Pavilion08/Common/CommonMamaNavi";
		public const string PAV08_ATLAS_TITLE_COMMON = "Pavilion08/Title/TitleCommon";
		public const string PAV08_ATLAS_TITLE_LOGO = "Pavilion08/Title/TitleLogo";
		public const string PAV08_ATLAS_PROLOGUE = "Pavilion08/Prologue/PrologueChar";
		
		/// <summary>
		/// The S03 apron group has one icon atlas and three image atlases, the first unnumbered and
		/// the others suffixed 2 and 3.
		/// </summary>
		public const string PAV08_ATLAS_S03APRON_ICON = "Pavilion08/Apron/ApronIcon";
		public const string PAV08_ATLAS_S03APRON_IMG = "Pavilion08/Apron/ApronImg";	
		public const string PAV08_ATLAS_S03APRON_IMG2 = "Pavilion08/Apron/ApronImg2";	
		public const string PAV08_ATLAS_S03APRON_IMG3 = "Pavilion08/Apron/ApronImg3";	

		public const string PAV08_ATLAS_MENU_IMG = "Pavilion08/Menu/MenuImg";

		public const string PAV08_ATLAS_MIX_BOWL = "Pavilion08/Mix/MixBowl";
		public const string PAV08_ATLAS_MIX_COMMON = "Pavilion08/Mix/MixCommon";
		public const string PAV08_ATLAS_MIX_MAT = "Pavilion08/Mix/MixMat";	
		/// <summary>
		/// Each of the three dishes (karaage, croquette and meatball) has one bowl atlas here, and
		/// nine numbered mix atlases follow, three per dish.
		/// </summary>
		public const string PAV08_ATLAS_MIX_KARAAGE_BOWL = "Pavilion08/Mix/MixKaraageBowl";	
		public const string PAV08_ATLAS_MIX_CROQUETTE_BOWL = "Pavilion08/Mix/MixCroquetteBowl";	
		public const string PAV08_ATLAS_MIX_MEATBALL_BOWL = "Pavilion08/Mix/MixMeatballBowl";	
		public const string PAV08_ATLAS_MIX_KARAAGE_MIX1 = "Pavilion08/Mix/MixKaraageMix1";	
		public const string PAV08_ATLAS_MIX_KARAAGE_MIX2 = "Pavilion08/Mix/MixKaraageMix2";	
		public const string PAV08_ATLAS_MIX_KARAAGE_MIX3 = "Pavilion08/Mix/MixKaraageMix3";	
		public const string PAV08_ATLAS_MIX_CROQUETTE_MIX1 = "Pavilion08/Mix/MixCroquetteMix1";	
		public const string PAV08_ATLAS_MIX_CROQUETTE_MIX2 = "Pavilion08/Mix/MixCroquetteMix2";	
		public const string PAV08_ATLAS_MIX_CROQUETTE_MIX3 = "Pavilion08/Mix/MixCroquetteMix3";	
		public const string PAV08_ATLAS_MIX_MEATBALL_MIX1 = "Pavilion08/Mix/MixMeatballMix1";	
		public const string PAV08_ATLAS_MIX_MEATBALL_MIX2 = "Pavilion08/Mix/MixMeatballMix2";	
		public const string PAV08_ATLAS_MIX_MEATBALL_MIX3 = "Pavilion08/Mix/MixMeatballMix3";	
		public const string PAV08_ATLAS_DEEPFRY_COMMON = "Pavilion08/Deepfry/DeepfryCommon";
		public const string PAV08_ATLAS_DEEPFRY_STEAM = "Pavilion08/Deepfry/DeepfrySteam";
		public const string PAV08_ATLAS_DEEPFRY_BUBBLE1 = "Pavilion08/Deepfry/DeepfryBubble1";
		public const string PAV08_ATLAS_DEEPFRY_BUBBLE2 = "Pavilion08/Deepfry/DeepfryBubble2";
		public const string PAV08_ATLAS_DEEPFRY_OIL = "Pavilion08/Deepfry/DeepfryOil";
		public const string PAV08_ATLAS_DEEPFRY_POD = "Pavilion08/Deepfry/DeepfryPod";
		public const string PAV08_ATLAS_DEEPFRY_NAVI = "Pavilion08/Deepfry/DeepfryNavi";
		/// <summary>
		/// Each dish has a Pwd atlas and a Fried atlas, six in all, after the seven shared deep-fry
		/// atlases.
		/// </summary>
		public const string PAV08_ATLAS_DEEPFRY_KARAAGE_PWD = "Pavilion08/Deepfry/DeepfryKaraagePwd";
		public const string PAV08_ATLAS_DEEPFRY_KARAAGE_FRIED = "Pavilion08/Deepfry/DeepfryKaraageFried";
		public const string PAV08_ATLAS_DEEPFRY_CROQUETTE_PWD = "Pavilion08/Deepfry/DeepfryCroquettePwd";
		public const string PAV08_ATLAS_DEEPFRY_CROQUETTE_FRIED = "Pavilion08/Deepfry/DeepfryCroquetteFried";
		public const string PAV08_ATLAS_DEEPFRY_MEATBALL_PWD = "Pavilion08/Deepfry/DeepfryMeatballPwd";
		public const string PAV08_ATLAS_DEEPFRY_MEATBALL_FRIED = "Pavilion08/Deepfry/DeepfryMeatballFried";
		
		public const string PAV08_ATLAS_ARRANGE_LUNCHBOX1 = "Pavilion08/Arrange/ArrangeLunchbox1";	
		public const string PAV08_ATLAS_ARRANGE_LUNCHBOX2 = "Pavilion08/Arrange/ArrangeLunchbox2";	
		public const string PAV08_ATLAS_ARRANGE_LUNCHBOX3 = "Pavilion08/Arrange/ArrangeLunchbox3";	
		public const string PAV08_ATLAS_ARRANGE_GRID = "Pavilion08/Arrange/ArrangeGrid";	
		public const string PAV08_ATLAS_ARRANGE_RICE = "Pavilion08/Arrange/ArrangeRice";	
		public const string PAV08_ATLAS_ARRANGE_RICE2= "Pavilion08/Arrange/ArrangeRice2";	
		public const string PAV08_ATLAS_ARRANGE_MAIN= "Pavilion08/Arrange/ArrangeMain";	
		public const string PAV08_ATLAS_ARRANGE_LARGE= "Pavilion08/Arrange/ArrangeLarge";	
		public const string PAV08_ATLAS_ARRANGE_MEDIUM= "Pavilion08/Arrange/ArrangeMedium";	
		/// <summary>
		/// ARRANGE_MIDDLE holds the same path as ARRANGE_MEDIUM, so either name selects one atlas.
		/// MIDDLE1 and MIDDLE2 point to the Medium1 and Medium2 files.
		/// </summary>
		public const string PAV08_ATLAS_ARRANGE_MIDDLE= "Pavilion08/Arrange/ArrangeMedium";	
		public const string PAV08_ATLAS_ARRANGE_MIDDLE1= "Pavilion08/Arrange/ArrangeMedium1";	
		public const string PAV08_ATLAS_ARRANGE_MIDDLE2= "Pavilion08/Arrange/ArrangeMedium2";	
		public const string PAV08_ATLAS_ARRANGE_SMALL= "Pavilion08/Arrange/ArrangeSmall";	
		
		public const string PAV08_ATLAS_EPILOGUE_COMMON = "Pavilion08/Epilogue/EpilogueCommon";	
		/// <summary>
		/// This name alone starts with Pav08 rather than PAV08. C# names are case sensitive, so it
		/// must be written exactly so.
		/// </summary>
		public const string Pav08_ATLAS_EPILOGUE_APRONBASE = "Pavilion08/Epilogue/EpilogueApron";	
		public const string PAV08_ATLAS_EPILOGUE_APRON1 = "Pavilion08/Epilogue/EpilogueApron1";	
		public const string PAV08_ATLAS_EPILOGUE_APRON2 = "Pavilion08/Epilogue/EpilogueApron2";	
		public const string PAV08_ATLAS_EPILOGUE_APRON3 = "Pavilion08/Epilogue/EpilogueApron3";	
		public const string PAV08_ATLAS_EPILOGUE_APRON4 = "Pavilion08/Epilogue/EpilogueApron4";	
		public const string PAV08_ATLAS_EPILOGUE_APRON5 = "Pavilion08/Epilogue/EpilogueApron5";	
	}
}
