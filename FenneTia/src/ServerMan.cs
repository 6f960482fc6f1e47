/*
 * Drives a client's conversation with a remote server over Hessian calls, from one queue of
 * outgoing requests. ProcessMsg peeks at the head of the queue and HandleReqToSrvr acts on the
 * current connection status. Until the status reaches CONNECTED, each pass sends one of the fixed
 * handshake requests: registration, then login, then connect. Only in CONNECTED is the queued
 * message itself sent and dequeued. The response handlers advance m_SrvrStatus and put their
 * result for the GUI notifier in m_msgToGui. A failure ends the pass and sets the retry delay, and
 * topology requests are queued again at a fixed interval.
 */
using System;
using System.Net;

using com.telterex.service;
using CommEngine;
using hessiancsharp.client;
using hessiancsharp.io;
using hessiancsharp.util;

using telterex.cl;


using Util;
using Comm;
using Prot;
using Enums = Prot.Enums;
using Log = Util.Log;
using System.Reflection;
using services;
using System.Windows.Forms;





namespace FenneTia
{
	public class ServerMan : BaseMan
	{
		public string CurrUrl
		{
			get
			{
				return string.Format("http://{0}:{1}/{2}",
					Profs.Server.CurrCommSrvrIP.ToString(),
					Profs.Server.CurrPort,
					Profs.Server.CurrUrlOnSrvr);
			}
		}

		internal EActiveMode ActiveMode
		{
			get { return m_ActiveMode; }
		}
		private EActiveMode m_ActiveMode;

		public void SetActiveMode(EActiveMode mode, string whoActivated)
		{
			// NON_ACTIVE goes only through Deactivate, so m_ActiveMode is set in one place for
			// that case.
			if (mode == EActiveMode.NON_ACTIVE)
				Deactivate(whoActivated);
			else
			{
				Log.SrvrLog("Act {0} (by {1})", mode, whoActivated);
				m_ActiveMode = mode;

				//update connection status on activate, if previously was connected
				if (m_ActiveMode != EActiveMode.NEVER_ACTIVATED &&
					m_SrvrStatus == ESrvrStatus.CONNECTED)
					m_SrvrStatus = ESrvrStatus.CONNECT_UPDATE;

				// Called after the mode and status are set, so whatever it triggers sees the new
				// values.
				SignalPendingReq();
				Engine.ClientNotifier.ClientRegRes(true);
			}
			Log.SrvrLog("Mode:{0} Stts:{1}", m_ActiveMode, m_SrvrStatus);
		}

		public void Deactivate(string whoDeactivated)
		{
			Log.SrvrLog(false, "Deact (by {0})", whoDeactivated);
			m_ActiveMode = EActiveMode.NON_ACTIVE;

			Engine.ClientNotifier.ClientRegRes(false);

		}

		override protected void AddMsgLogic(object _MsgObj)
		{
			// Contains blocks a second entry for the same request, so the single topology request
			// object, which is added from several places, never piles up in the queue.
			if (!m_MsgQueue.Contains(_MsgObj))
			{
				m_MsgQueue.Enqueue(_MsgObj);
			}
		}

		protected internal override void Start()
		{
			// The flag is static, so Start runs its setup once per process, even across instances.
			if (m_SrvrTrdStarted)
			{
				Log.SrvrLog("Srvr trd already started, ignoring this call");
				return;
			}

			m_SrvrTrdStarted = true;

			base.Start();

			// One request object per handshake stage is created here and reused for every send of
			// that stage.
			m_clntRegReq = new ReqRegister();
			m_LoginReq = new LoginServiceRequest();
			m_ConReq = new ReqConnect();
			m_TplgyReq = new TopologyServiceRequest();
			m_cnctReport = new ReportUpdateServiceRequest();

			// These static hooks are set before the first request is queued, so any processing of
			// topology or connection-report data can reach them.
			CCMP_IE_ConnectionReport.ApFinder = Engine.APListMan;
			TopologyServiceRequest.TplgyMngr = new SrvrTopologyMan();

			m_ActiveMode = EActiveMode.NEVER_ACTIVATED;
			Log.SrvrLog("Server communication module started");

			// Queues a head message so the queue is not empty and the handshake can start.
			AddMsg(m_TplgyReq);
		}

		protected override void ProcessMsg()
		{
			try
			{
				m_LastSentFailed = false; // if this is the only msg in the q and it fails, this will stop this method

				CheckAndSetLostSession();

				// The head stays in the queue through the handshake stages. For example, with
				// status CLIENT_REG and a known client ID, one pass moves to LOGIN_REQ, the next
				// sends the login, then the connect, and only in CONNECTED is the head sent and
				// dequeued.
				while ((m_MsgQueue != null) && (m_MsgQueue.Count > 0))
				{
					Log.SrvrLog("StrtQ {0}, Reqs: {1}, state: {2}",
						this.ActiveMode, //1
						m_MsgQueue.Count,//2
						m_SrvrStatus);//3

					// Inactive modes stop the loop, except that LOAD_PROFILES still runs because
					// it needs no server.
					if ((ActiveMode <= EActiveMode.NON_ACTIVE) &&
						m_SrvrStatus != ESrvrStatus.LOAD_PROFILES)
						break;

					object msg = m_MsgQueue.Peek();

					if (msg == null)
					{
						Log.SrvrLog("Message in queue was null, aborting the operation.");
						m_MsgQueue.Dequeue();
						continue;
					}

					if (msg != null)
					{
						string currState = m_SrvrStatus.ToString();

						bool HandlingSucceeded = HandleReqToSrvr(msg);

						if (HandlingSucceeded)
							Log.SrvrLog("SUCCESS {0} QMsg: {1}", currState, msg.GetType().Name);
						else
						{
							Log.SrvrLog("ERR {0} QMsg: {1}", currState, msg.GetType().Name);
							HandleFailedReqSent();
							break; // done trying for this life
						}
					}
					else
						Log.SrvrLogTNSprtd("ProcessMsg", msg.GetType());
				}

				if (!m_LastSentFailed && ActiveMode > EActiveMode.NON_ACTIVE)
				{
					// The wait until the next topology request is the configured interval minus
					// the time since the last topology response; an interval of 60000 ms after
					// 45000 ms gives a wait of 15000 ms.
					TimeSpan SinceLastTplgyReq = DateTime.Now - m_lastTplgySentTime;
					EventWaitTimeOut = (int)(Util.BaseParams.SrvrMan.MilliSecBetweenTplgys - SinceLastTplgyReq.TotalMilliseconds);
					// When the interval has passed, or the client is not fully connected, the
					// topology request is queued again with a 1 ms wait so that it is picked up
					// almost at once.
					if ((EventWaitTimeOut <= 0) || m_SrvrStatus != ESrvrStatus.CONNECTED)
					{
						AddMsg(m_TplgyReq);
						EventWaitTimeOut = 1; // process after msg
					}
				}

				Util.Log.SrvrLog("Waiting {0} milli sec before next topology req", EventWaitTimeOut);
			}
			catch (Exception e)
			{
				// An exception leaves the queue and status as they were, so the next pass tries
				// again from the same point.
				Util.Log.SrvrLog(true, "!*PrcMsg Err:{0}", e.Message);
			}
		}

		private bool PrepareRequest(Request req)
		{
			// Returns true only if both the header preparation and the body preparation completed
			// without throwing.
			bool success = false;
			try
			{
				req.Header.Prepare();
				req.PrepareReq();
				success = true;
			}
			catch (Exception e)
			{
				Log.SrvrLog(true, "!*Err preparing: {0}", e.ToString());
			}

			return success;
		}

		private bool PrepareRequest(ServiceRequest req)
		{
			bool success = false;
			try
			{
				req.SrvcHeader.Prepare();
				req.PrepareReq();
				success = true;
			}
			catch (Exception e)
			{
				Log.SrvrLog(true, "!*Err preparing: {0}", e.ToString());
			}

			return success;
		}

		private string PrepareRequest(object reqMsg)
		{
			string methodOnSrvr = null;

			// Returns the server method name, or null when the message is neither kind of request
			// or could not be prepared; null stops PrepareAndSendReqToSrvr from sending.
			Request r = reqMsg as Request;
			if (r != null && PrepareRequest(r))
				methodOnSrvr = r.MethodOnServer;
			else
			{
				ServiceRequest sr = reqMsg as ServiceRequest;
				if (sr != null && PrepareRequest(sr))
					methodOnSrvr = sr.MethodOnServer;
				else
					Log.SrvrLogTNSprtd("PrepareAndSendReqToSrvr", reqMsg.GetType());
			}

			return methodOnSrvr;
		}

		private bool PrepareAndSendReqToSrvr(object reqMsg)
		{
			if (reqMsg == null)
			{
				Log.SrvrLog(true, "A null message was given! will not continue..., num of pndng msgs: {0}", m_MsgQueue.Count);
				return false;
			}

			Log.SrvrLog("Snd Obj: {0}", reqMsg.GetType().FullName);

			string methodOnSrvr = PrepareRequest(reqMsg);

			bool success = false;

			if (methodOnSrvr != null)
			{
				try
				{
					// A new proxy is built for each call, so the URL always reflects the current
					// profile.
					CHessianProxyFactory factory = new CHessianProxyFactory();
					CHessianMethodCaller caller = new CHessianMethodCaller(factory, new Uri(CurrUrl));

					// The server method is looked up by name on ClientRequestHandler, and the
					// request is passed as its only argument.
					MethodInfo sendRequestMethod = typeof(ClientRequestHandler).GetMethod(methodOnSrvr);

					object response = caller.DoHessianMethodCall(sendRequestMethod, new object[] { reqMsg });

					if (response != null)
					{
						Response srvrResponse = response as Response;
						if (srvrResponse != null)
							success = HandleResToClient(srvrResponse);
						else
							Log.SrvrLogTNSprtd("PrepareAndSendReqToSrvr got wrong rspns from srvr", response.GetType());
					}
					else
					{
						// A null response counts as failure. It starts an Internet check only when
						// the caller suspects no connectivity and the mode is REGULAR.
						if (caller.NoInternetSuspected && (m_ActiveMode == EActiveMode.REGULAR))
						{
							Log.SrvrLog("Checking if Internet exists");
							if (!Engine.WiFiMan.TestInternet())
							{
								Engine.Cmm.CheckIfInternetLost();
								Util.Log.SrvrLog("Asked the Cmm to check Inet");
							}
						}
					}
				}
				catch (Exception e)
				{
					Log.SrvrLog("!*Snd Req Err: {0}", e.Message);
				}
			}
			return success;
		}

		private bool HandleResToClient(Response sRes)
		{
			bool success = false;

			if (sRes == null)
			{
				Log.SrvrLog(true, "Given message is null! will not continue...");
				return false;
			}
			switch (sRes.ID)
			{
				case Enums.CCMPResIDS.CCMP_RES_ID_CLIENT_REG:
					success = HandleClientRegRes(sRes);
					break;

				case Enums.CCMPResIDS.CCMP_RES_ID_LOGIN_RES:
					success = HandleLoginRes(sRes);
					// HandleLoginRes always assigns an ECStatus to m_msgToGui before this cast.
					Engine.ClientNotifier.LoginRes((Enums.ECStatus)m_msgToGui);
					break;

				case Enums.CCMPResIDS.CCMP_RES_ID_CON_RES:
					Log.EngineLog("Connected to server");
					success = HandleConRes(sRes);
					break;

				case Enums.CCMPResIDS.CCMP_RES_ID_TOPOLOGY_RES:
					success = HandleTopologyRes(sRes);
					// The topology count is forwarded only when m_msgToGui holds an Int16; a bool
					// or status left there by another handler is not sent as a topology result.
					if ((m_msgToGui.GetType() == typeof(System.Int16)))
						Engine.ClientNotifier.TopologyRes((System.Int16)m_msgToGui);
					break;
				case Enums.CCMPResIDS.CCMP_RES_ID_CON_REPORT:
					if (sRes == null)
						Log.SrvrLog("Got con rep res: null");
					else
						Log.SrvrLog("Got con rep res: {0}", sRes);
					success = HandleUpdateReportRes(sRes);
					break;
				default:
					Log.SrvrLogTNSprtd("HandleResToClient " + sRes.ID, sRes.ID.GetType());
					break;
			}

			// This timestamp is what CheckAndSetLostSession compares against the keep-alive limit,
			// so only successful responses keep the session alive.
			if (success)
				Profs.Server.LastSuccessfulMsgToSrvr = DateTime.Now;

			return success;
		}

		public void LoginWithDifferentUser(string userName, string pswd)
		{
			Prot.Profs.User.CurrUserName = userName;
			Prot.Profs.User.CurrPswd = pswd;
			// The guest name gets the guest ID; any other name gets the unknown ID until a login
			// response supplies the real one.
			if (userName == Util.BaseParams.InitCfg.GuestUserName)
				Prot.Profs.User.CurrUserID = Util.BaseParams.InitCfg.GuestUserID;
			else
				Prot.Profs.User.CurrUserID = Util.BaseParams.InitCfg.UnknownUserID;

			// Resets the handshake so the new credentials go through login again; registration is
			// skipped if a client ID is already stored.
			m_SrvrStatus = ESrvrStatus.CLIENT_REG;
			m_NumFailedReq = 0;
			
			Prot.Profs.Server.CurrCommSrvrIP = Prot.Profs.Server.UnresolvedIPAddr;
			
			// A topology request is queued only when the queue is empty, so there is a head
			// message to carry the handshake.
			if (m_MsgQueue != null && m_MsgQueue.Count <= 0)
				AddMsg(m_TplgyReq);

			SetActiveMode(EActiveMode.REGULAR, "LoginWithDifferentUser");
		}

		private bool CheckAndSetLostSession()
		{

			bool LostSession = false;
			// Falls back to CLIENT_REG only for statuses ordered after it, once no response has
			// succeeded within KeepAliveMaxTime. It returns true when it made that reset.
			if (((DateTime.Now - Profs.Server.LastSuccessfulMsgToSrvr) >=
				Util.BaseParams.SrvrMan.KeepAliveMaxTime) && m_SrvrStatus > ESrvrStatus.CLIENT_REG)
			{
				m_SrvrStatus = ESrvrStatus.CLIENT_REG;
				m_NumFailedReq = 0;
				Profs.Server.CurrCommSrvrIP = Prot.Profs.Server.UnresolvedIPAddr;
				Log.SrvrLog("Status changed to {0}", m_SrvrStatus);
				LostSession = true;
			}

			return LostSession;
		}

		private void HandleFailedReqSent()
		{
			// Reports a failed cycle, and sets m_LastSentFailed so that ProcessMsg skips topology
			// scheduling and keeps the retry delay set below.
			Engine.Cmm.SignalServerCycleComplete(false);
			m_LastSentFailed = true; // by default
			// The attempt counter grows only when the session was not just reset, because a reset
			// already sets it back to 0.
			if (!CheckAndSetLostSession())
			{
				m_NumFailedReq++;
				Log.SrvrLog("Atmpt: {0}, Last Msg: {1}", m_NumFailedReq, Globals.TimeToString(Profs.Server.LastSuccessfulMsgToSrvr));
			}
			Log.SrvrLog("Will try {0} in {1} millisec", m_SrvrStatus, Util.BaseParams.SrvrMan.MilliSecRetryTimeOutRegular);

			// Suspended mode uses its own retry delay; every other mode uses the regular one.
			if (ActiveMode == EActiveMode.SUSPEND)
				EventWaitTimeOut = Util.BaseParams.SrvrMan.MilliSecRetryTimeOutSuspend;
			else
				EventWaitTimeOut = Util.BaseParams.SrvrMan.MilliSecRetryTimeOutRegular;
		}

		private bool HandleReqToSrvr(object sReq)
		{
			bool success = false;

			try
			{
				switch (m_SrvrStatus)
				{
					case ESrvrStatus.LOAD_PROFILES:
						Prot.Profs.LoadAll();
						m_SrvrStatus = ESrvrStatus.CLIENT_REG;
						// Profiles are loaded locally without a server call and the status moves
						// to CLIENT_REG, so the loop goes on to the next stage on the same head
						// message.
						success = true; //this state is managed internally
						break;

					case ESrvrStatus.CLIENT_REG:
						if (Prot.Profs.Client.CurrClientID == Util.BaseParams.InitCfg.UnknownClientID)
							success = PrepareAndSendReqToSrvr(m_clntRegReq);
						else
						{
							m_SrvrStatus = ESrvrStatus.LOGIN_REQ;
							success = true;
						}
						break;

					case ESrvrStatus.LOGIN_REQ:
						success = PrepareAndSendReqToSrvr(m_LoginReq);
						break;

					case ESrvrStatus.CONNECT_REQ:
						success = PrepareAndSendReqToSrvr(m_ConReq);
						break;

					case ESrvrStatus.CONNECTED:
						// Only in this state is the queued message itself sent; on failure it
						// stays at the head and is retried.
						success = PrepareAndSendReqToSrvr(sReq);
						if (success)
						{
							//wait until connected to dequeue login req..
							m_MsgQueue.Dequeue(); //such log in messages remain in queue until connection is established		
						}
						break;

					case ESrvrStatus.CONNECT_UPDATE:
						success = PrepareAndSendReqToSrvr(m_cnctReport);
						if (success)
							m_SrvrStatus = ESrvrStatus.CONNECTED;
						break;

					default:
						Log.SrvrLogTNSprtd("ProcessMsg: " + m_SrvrStatus, sReq.GetType());
						break;
				}
			}
			catch (Exception e)
			{
				// An exception here returns false, so ProcessMsg treats it like a failed send.
				Log.SrvrLog(true, "!*HandleReqToSrvr Err: {0}", e.ToString());
			}

			return success;
		}

		private bool HandleClientRegRes(Response sRes)
		{
			bool success = false;
			ResRegister rr = (sRes as ResRegister);
			if (rr != null)//ResRegister ID: 2
			{
				if (rr.Status == Enums.ECStatus.STATUS_OK && rr.Header != null)//success
				{
					// The client ID comes from the Cnc field of the response header and is saved,
					// so later runs skip registration.
					Profs.Client.CurrClientID = rr.Header.Cnc;
					Profs.Client.Save();

					m_SrvrStatus = ESrvrStatus.LOGIN_REQ;
					success = true;
				}
				else
				{
					string hs = "";
					if (rr.Header == null)
						hs = "Header is null!";
					else
						hs = "Header OK";

					Log.SrvrLog("HandleClientRegRes Failed! {0}({1}), {2}, {3}", rr.Status, (byte)rr.Status, hs, rr.Description);
				}
			}
			else if (rr == null)
				Log.SrvrLogTNSprtd("HandleClientRegRes", sRes.GetType());
			else if (rr.Header == null)
				Log.SrvrLogTNSprtd("HandleClientRegRes - Header is null!", sRes.GetType());

			// Hands a bool to m_msgToGui; the topology branch in HandleResToClient does not
			// forward it.
			m_msgToGui = success;

			return success;
		}

		private bool HandleConRes(Response sRes)
		{
			bool success = false;

			ResConnect rc = sRes as ResConnect;
			if (rc != null)
			{
				if (rc.Status == Enums.ECStatus.STATUS_OK)
				{
					m_SrvrStatus = ESrvrStatus.CONNECTED;
					// The button data sent with the connect request is kept in the static
					// LastBtnsData only after the server accepts it.
					if (m_ConReq.OneTouch != null)
						ReqConnect.LastBtnsData = m_ConReq.OneTouch;
					success = true;
					if ((rc.Update != null) /*no update data stored (new user not connected to any AP) */)
						rc.Update.DoUpdate();
				}
				else
					Log.SrvrLog("HandleConRes Failed");
			}
			else if (rc == null)
				Log.SrvrLogTNSprtd("HandleConRes", sRes.GetType());

			return success;
		}

		private bool HandleLoginRes(Response sRes)
		{
			bool success = false;

			// The default is STATUS_FAIL, so every path, including a bad or null response, reports
			// some status to the GUI.
			m_msgToGui = Enums.ECStatus.STATUS_FAIL;

			LoginServiceResponse lr = sRes as LoginServiceResponse;
			if (lr != null && lr.Response != null)
			{
				if (lr.Response.ConnStatues == Enums.ECStatus.STATUS_OK)
				{
					// Stores the server addresses, session cookie and user ID from the response
					// and saves all profiles; the comm server IP changes CurrUrl for later sends.
					Profs.Server.CurrApSrvrIP = lr.Response.AppServerIP;
					Profs.Server.CurrCommSrvrIP = lr.Response.CommServerIP;
					Prot.Profs.Client.CurrSessionID = lr.Response.Cookie;
					Prot.Profs.User.CurrUserID = lr.Response.CnuId.Value;
					Profs.SaveAll(false);
					Log.SrvrLog("Uid: {0} ssn: {1} comIP: {2}", lr.Response.CnuId.Value, lr.Response.Cookie, lr.Response.CommServerIP);

					m_SrvrStatus = ESrvrStatus.CONNECT_REQ;
					m_msgToGui = Enums.ECStatus.STATUS_OK;
					success = true;
				}
				else
				{
					// The already-exists status is passed on only for non-guest users; every other
					// failure reports STATUS_FAIL.
					if (!Prot.Profs.User.IsGuest && lr.Response.ConnStatues == Enums.ECStatus.ERROR_USER_ALREADY_EXISTS)
						m_msgToGui = Enums.ECStatus.ERROR_USER_ALREADY_EXISTS;

					Log.SrvrLog("HandleLoginRes Failed!, stts: {0}", lr.Response.ConnStatues);
				}
			}
			else if (lr == null)
				Log.SrvrLogTNSprtd("HandleLoginRes", sRes.GetType());
			else if (lr.Response == null)
				Log.SrvrLog(true, "Given null Response inside LoginServiceResponse");

			return success;
		}

		private bool HandlePassRetRes(Response cRes)
		{
			bool success = false;
			Log.NotImp("HandlePassRetRes");
		
			return success;
		}

		private bool HandleTopologyRes(Response sRes)
		{
			bool success = false;

			TopologyServiceResponse ts = sRes as TopologyServiceResponse;
			if (ts != null && ts.Rsp != null)
			{
				int numOfAPsSent = 0;

				if (m_TplgyReq != null && m_TplgyReq.Req != null)
					numOfAPsSent = m_TplgyReq.Req.Length;
				Log.SrvrLog("Got {0} ({1} snt) tplgy objs", ts.Rsp.Length, numOfAPsSent);

				bool anyUpdate = false;

				// Each topology row whose MAC matches the access point this client is associated
				// with sets the current access point ID and the connected-user count for the GUI.
				byte[] myMac = Comm.WiFiImpl.GetAssociatedMacAddrOldFrmt();
				foreach (CCMP_IE_TopologyRspV3 topoItem in ts.Rsp)
				{
					//update associated users
					if (topoItem.MacAddr.Equals(myMac))
					{
						Prot.Profs.Client.CurrAccessPointID = topoItem.CnrId.Value;
						m_msgToGui = topoItem.ConnectedUsers.Value; //to GUI
					}


					APInfo updatedApInfo = Engine.APListMan.FindAPInList(topoItem.MacAddr.Value);

					if (null != updatedApInfo)
					{
						updatedApInfo.CnrID = topoItem.CnrId.Value;
						Log.SrvrLog("#{0} cnr:{1} Mac:{2} CP:{3} ST:{4}", updatedApInfo.Name, updatedApInfo.CnrID,
							topoItem.MacAddr, updatedApInfo.IsCP, topoItem.ApServiceType.ServiceType);
						// Only the two listed service types change IsCP; any other type leaves it
						// as it was.
						switch (topoItem.ApServiceType.ServiceType)
						{
							case Enums.EServiceType.eServiceNone: updatedApInfo.IsCP = false; break;
							case Enums.EServiceType.eServiceCaptivePortal: updatedApInfo.IsCP = true; break;
						}

						// The server's accessibility verdict is applied only to access points that
						// are neither captive portals nor reachable locally, and other
						// accessibility values leave Verified unchanged.
						if (!updatedApInfo.IsCP && !updatedApInfo.CanBeAccessed)
						{
							Log.SrvrLog("-Vrf: {0}, SRVR Acblty: {1}", updatedApInfo.Verified, topoItem.Accessability.AccessibilityIds);
							switch (topoItem.Accessability.AccessibilityIds)
							{
								case Enums.EApAccessibilityIds.INTERNET_ACCESS:
									updatedApInfo.Verified = true; break;
								case Enums.EApAccessibilityIds.NO_GW:
								case Enums.EApAccessibilityIds.KNOWN_GW:
									updatedApInfo.Verified = false; break;
							}
						}

						// The change flags are reset after logging, and each changed access point
						// is reported without a rebuild; the list is rebuilt once after the loop
						// if anything changed.
						if ((updatedApInfo.IsLastVerifiedChanged) || updatedApInfo.IsLastCPChanged)
						{
							string cs = "";
							if (updatedApInfo.IsLastVerifiedChanged)
							{
								cs = "VRFD";
								updatedApInfo.ResetLastVerfiedChanged();
							}
							if (updatedApInfo.IsLastCPChanged)
							{
								cs += "+CP";
								updatedApInfo.ResetLastCPChanged(false);
							}
							cs = cs.TrimStart('+');
							Log.SrvrLog("-CHANGED: {0}", cs);
							Engine.APListMan.APStateChangedNoRebuild(updatedApInfo);
							anyUpdate = true;
						}
						else
							Log.SrvrLog("-NOT changed");
					}
					else
					{
						Log.SrvrLog("-Could not find {0}", topoItem.MacAddr);
					}
				}

				if (anyUpdate)
				{
					Engine.APListMan.Rebuild();
					Log.SrvrLog("Rebuild action complete");
				}
				else
				{
					Log.SrvrLog("Rebuild not necessary");
				}

				// Stamped when the response is handled, not when the request was sent; ProcessMsg
				// measures the next topology interval from this time.
				m_lastTplgySentTime = DateTime.Now;
				Log.SrvrLog("Tplgy res {0} Usrs, update sccss", m_msgToGui);
				success = true;
				//notify CMM
				Engine.Cmm.SignalServerCycleComplete(success);
			}
			else if (ts == null)
				Log.SrvrLogTNSprtd("HandleTopologyRes", sRes.GetType());
			else if (ts.Rsp == null)
				Log.SrvrLog("!*Given null Rsp inside TopologyServiceResponse");

			return success;
		}

		private bool HandleUpdateReportRes(Response sRes)
		{
			bool success = false;

			ReportUpdateServiceResponse ur = sRes as ReportUpdateServiceResponse;
			if (ur != null)
			{
				if (ur.Success)
					success = true;
				else
					Log.SrvrLog("HandleUpdateReportRes Failed!");
			}
			else
				Log.SrvrLogTNSprtd("HandleUpdateReportRes", sRes.GetType());

			return success;
		}

		#region private variables
		/// <summary>
		/// Starting at the construction time means the first topology interval is counted from
		/// construction.
		/// </summary>
		private DateTime m_lastTplgySentTime = DateTime.Now;
		private bool m_LastSentFailed = false;

		private ReqRegister m_clntRegReq;
		private LoginServiceRequest m_LoginReq;
		private ReqConnect m_ConReq;
		private TopologyServiceRequest m_TplgyReq;
		private ReportUpdateServiceRequest m_cnctReport;

		/// <summary>
		/// Shared between the response handlers and HandleResToClient, and may hold a bool, an
		/// ECStatus or the connected-user count, depending on which handler ran last.
		/// </summary>
		private object m_msgToGui;

		static private bool m_SrvrTrdStarted = false;


		/// <summary>
		/// Starts at CLIENT_REG, which HandleReqToSrvr skips at once when a client ID is already
		/// stored.
		/// </summary>
		private ESrvrStatus m_SrvrStatus = ESrvrStatus.CLIENT_REG; // first action to take
		/// <summary>
		/// Counts failed attempts since the last reset, and is only logged.
		/// </summary>
		private byte m_NumFailedReq = 0;
		#endregion
	}
}
