<!-- Stand-in for the config server's answer to i2info.ashx?device=S, served by stubs/start.sh on 127.0.0.1:8765. -->
<result>
  <version value="1.0.1"/>
  <updaterurl value="http://127.0.0.1:8765/i2infoapi/UpdaterSetup.exe"/>
  <updatername value="UpdaterSetup.exe"/>
  <clienturl value="http://127.0.0.1:8765/i2infoapi/Client.zip"/>
  <clientname value="Client"/>
  <clientargs value="brokerid=21"/>
  <updaterversion value="1.0.0"/>
</result>
