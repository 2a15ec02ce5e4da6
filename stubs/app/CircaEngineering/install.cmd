rem Stand-in for the payload app's own install step: copies this folder into %LOCALAPPDATA%.
xcopy "%~dp0." "%LOCALAPPDATA%\CircaEngineering\" /e /i /y
exit /b %errorlevel%
