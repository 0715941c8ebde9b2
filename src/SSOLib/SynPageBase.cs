/*
 * Page base for the sign-on callback. During OnInit it checks the returned security value against
 * the token kept in session. On success it records the user and redirects to the stored return
 * URL.
 */
using System;
using System.Web.UI;



namespace SSOLib
{
	/// <summary>
	/// 验证页接收检查
	/// </summary>
	public class SynPageBase:Page
	{

		public virtual string InUserName
		{
			get
			{
				// Each In* property returns the trimmed request value, or an empty string when
				// that value is missing or empty.
				if (Request["un"]!=null&&Request["un"]!="")
				{
					return Request["un"].Trim();
				}
                else 
                    return "";
			}
		}

		public virtual string InPass
		{
			get
			{
				if (Request["pass"]!=null&&Request["pass"]!="")
				{
					return Request["pass"].Trim();
				}
                else
                    return "";
			}
		}

		public virtual string InSecurity
		{
			get
			{
                if (Request["security"] != null && Request["security"] != "")
				{
					return Request["security"].Trim();
				}
                else
                    return "";
			}
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//自定义处理
			this.CustomerValidate();
		}
		/// <summary>
		/// 进行验证处理过程
		/// </summary>
		protected virtual  void CustomerValidate()
		{
            //从SESSION中获得验证通过的信息
            string _Security = Session["Security"] != null ? Session["Security"].ToString() : "";

			if (_Security!="")
			{
				// The session holds the token that ValidatePageBase sent out, so the expected
				// incoming value is that token hashed once more.
				if (Assistant .HashEncoding (_Security)==this.InSecurity)
				{
					// A pass value other than true, in any case, leaves the session unchanged and
					// lets the page render.
					if (InPass.ToLower ()=="true")
					{
						this.Session["UserName"]=this.InUserName;
						// 设置为true，表示验证通过
						this.Session["Pass"]=true;

						Response.Redirect (Session["ReturnUrl"].ToString ());
					}
				}
				else
				{
					//两个security不同
					Response.Write("数据不一致错误！");
				}
			}
			else
			{
                if (Session["ReturnUrl"] != null && Session["ReturnUrl"].ToString() != "")
				{
					Response.Redirect (Session["ReturnUrl"].ToString());
				}
				// Response.Redirect(string) ends the response, so index.aspx is reached only when
				// no return URL is stored.
				Response.Redirect ("index.aspx");
			}
		}
	}
}
