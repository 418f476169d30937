/*
 * Renders a collapsible box as inline script around the panel's child controls. Render declares a
 * client-side object named after ClientID plus "_ID", sends only the non-default style settings
 * and the title, and writes the header before the children. After the children it writes the
 * footer and calls Expand or Colapse. The expanded state lives in ViewState, and on postback
 * OnLoad overwrites it from the posted field ClientID plus "_ID_State".
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace Pelvafen.Web
{
	[DefaultProperty("Title"), ToolboxData("<{0}:ExpandableGroupBox runat=server></{0}:ExpandableGroupBox>")]
	public class ExpandableGroupBox : Panel
	{

		/// <summary>
		/// These Panel style properties are re-declared with only a getter, so they can be read but
		/// not assigned through an ExpandableGroupBox reference. Assigning them through a
		/// Panel-typed reference still reaches the base setter.
		/// </summary>
		public new String AccessKey
		{
			get { return base.AccessKey; }
		}
		public new Color BackColor
		{
			get { return base.BackColor; }
		}
		public new String BackImageUrl
		{
			get { return base.BackImageUrl; }
		}
		public new Color BorderColor
		{
			get { return base.BorderColor; }
		}
		public new BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }
		}
		public new Unit BorderWidth
		{
			get { return base.BorderWidth; }
		}
		public new String CssClass
		{
			get { return base.CssClass; }
		}
		public new FontInfo Font
		{
			get { return base.Font; }
		}
		public new Color ForeColor
		{
			get { return base.ForeColor; }
		}

		/// <summary>
		/// Render compares each of these class and image values against the same literal default.
		/// It emits a script assignment only when the value differs, so the client object keeps its
		/// own default otherwise.
		/// </summary>
		private String boundTableClass = "PELVAFENLib_ExpandableGroupBox_Bound";
		///<summary>Class of the surounding Table.</summary>
		[Bindable(true), Category("Appearance"), DefaultValue("PELVAFENLib_ExpandableGroupBox_Bound")]
		public String BoundTableClass
		{
			get
			{
				return this.boundTableClass;
			}
			set
			{
				this.boundTableClass = value;
			}
		}

		private String headerTrClass = "PELVAFENLib_ExpandableGroupBox_Header";
		///<summary>Class of the header Row of the surounding Table.</summary>
		[Bindable(true), Category("Appearance"), DefaultValue("PELVAFENLib_ExpandableGroupBox_Header")]
		public String HeaderTrClass
		{
			get
			{
				return this.headerTrClass;
			}
			set
			{
				this.headerTrClass = value;
			}
		}

		private String handlerImageClass = "PELVAFENLib_ExpandableGroupBox_Handler";
		///<summary>Class of the handler image of the surounding Table.</summary>
		[Bindable(true), Category("Appearance"), DefaultValue("PELVAFENLib_ExpandableGroupBox_Handler")]
		public String HandlerImageClass
		{
			get
			{
				return this.handlerImageClass;
			}
			set
			{
				this.handlerImageClass = value;
			}
		}

		private String handlerImageSrc = "Images/PELVAFENLib_ExpandableGroupBox_Handler.gif";
		///<summary>Image src of the handler image of the surounding Table.</summary>
		[Bindable(true), Category("Appearance"), DefaultValue("Images/PELVAFENLib_ExpandableGroupBox_Handler.gif")]
		public String HandlerImageSrc
		{
			get
			{
				return this.handlerImageSrc;
			}
			set
			{
				this.handlerImageSrc = value;
			}
		}

		private String handlerAlternateImageSrc = "Images/PELVAFENLib_ExpandableGroupBox_AlternateHandler.gif";
		///<summary>Alternate image src of the handler image of the surounding Table.</summary>
		[Bindable(true), Category("Appearance"), DefaultValue("Images/PELVAFENLib_ExpandableGroupBox_AlternateHandler.gif")]
		public String HandlerAlternateImageSrc
		{
			get
			{
				return this.handlerAlternateImageSrc;
			}
			set
			{
				this.handlerAlternateImageSrc = value;
			}
		}

		private String titleTdClass = "PELVAFENLib_ExpandableGroupBox_Title";
		///<summary>Class of the title td field of the surounding Table.</summary>
		[Bindable(true), Category("Appearance"), DefaultValue("PELVAFENLib_ExpandableGroupBox_Title")]
		public String TitleTdClass
		{
			get
			{
				return this.titleTdClass;
			}
			set
			{
				this.titleTdClass = value;
			}
		}

		private String contentDivClass = "PELVAFENLib_ExpandableGroupBox_Content";
		///<summary>Class of the content Div.</summary>
		[Bindable(true), Category("Appearance"), DefaultValue("PELVAFENLib_ExpandableGroupBox_Content")]
		public String ContentDivClass
		{
			get
			{
				return this.contentDivClass;
			}
			set
			{
				this.contentDivClass = value;
			}
		}

		/// <summary>
		/// This is held in a plain field rather than ViewState, so a value set in code lasts only
		/// for the current request.
		/// </summary>
		private String title = "Group Box Title";
		[Bindable(true), Category("Appearance"), DefaultValue("Group Box Title")]
		public String Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		[Bindable(true), Category("Behaviour"), DefaultValue(false)]
		public bool Expanded
		{
			get
			{
				// A missing ViewState entry reads as false, matching DefaultValue(false). The null
				// check runs first so a null is never cast to bool.
				return (ViewState["Expanded"] != null) && ((bool)ViewState["Expanded"]);
			}
			set
			{
				ViewState["Expanded"] = value;
			}
		}


		/// <summary>
		/// Fires when server control is loaded into Page object
		/// </summary>
		protected override void OnLoad (EventArgs e) 
		{
			base.OnLoad (e);
			// On postback the posted state field wins over ViewState: "1" means expanded and any
			// other value means collapsed. When the field is absent, the stored value is kept.
			if(Page.IsPostBack && (Page.Request[this.ClientID+"_ID_State"]!=null))
			{
				this.Expanded = (Page.Request[this.ClientID+"_ID_State"]=="1");
			}
		}

		protected override void Render(HtmlTextWriter output)
		{
			String s="";
			s+="<script language=JavaScript>";
			// The variable name built here is reused for every later call, including the footer
			// script written after the children, so both script blocks must address the same
			// global name.
			s+="var "+this.ClientID+"_ID = new PELVAFENLib_ExpandableGroupBox('"+this.ClientID+"_ID');";
			// For example, leaving BoundTableClass at its default adds nothing to the script.
			if(BoundTableClass!="PELVAFENLib_ExpandableGroupBox_Bound") s+=this.ClientID+"_ID.BoundTableClass = '"+BoundTableClass+"';";
			if(HeaderTrClass!="PELVAFENLib_ExpandableGroupBox_Header") s+=this.ClientID+"_ID.HeaderTrClass = '"+HeaderTrClass+"';";
			if(HandlerImageClass!="PELVAFENLib_ExpandableGroupBox_Handler") s+=this.ClientID+"_ID.HandlerImageClass = '"+HandlerImageClass+"';";
			if(HandlerImageSrc!="Images/PELVAFENLib_ExpandableGroupBox_Handler.gif") s+=this.ClientID+"_ID.HandlerImageSrc = '"+HandlerImageSrc+"';";
			if(HandlerAlternateImageSrc!="Images/PELVAFENLib_ExpandableGroupBox_AlternateHandler.gif") s+=this.ClientID+"_ID.HandlerAlternateImageSrc = '"+HandlerAlternateImageSrc+"';";
			if(TitleTdClass!="PELVAFENLib_ExpandableGroupBox_Title") s+=this.ClientID+"_ID.TitleTdClass = '"+TitleTdClass+"';";
			if(ContentDivClass!="PELVAFENLib_ExpandableGroupBox_Content") s+=this.ClientID+"_ID.ContentDivClass = '"+ContentDivClass+"';";
			// Width is sent only when it was set. An empty Unit leaves sizing to the client
			// object.
			if(!this.Width.IsEmpty) s+=this.ClientID+"_ID.Width = '"+this.Width.ToString()+"';";
			s+=this.ClientID+"_ID.Title = '"+Title+"';";
			s+=this.ClientID+"_ID.WriteHeader();";
			s+="</script>";
			output.Write(s);
			
			// Only the children are rendered; base.Render is not called, so Panel's own tag and
			// its attributes are not written. The children land between the header and footer
			// script output.
			base.RenderChildren(output);
			
			s="<script language=JavaScript>";
			s+=this.ClientID+"_ID.WriteFooter();";
			// By this point Expanded already reflects any posted state applied in OnLoad.
			if(Expanded) 
			{
				s+=this.ClientID+"_ID.Expand();";
			}
			else
			{
				s+=this.ClientID+"_ID.Colapse();";
			}
			s+="</script>";
			output.Write(s);
			
		}
	}
}
