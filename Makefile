STUBS := $(CURDIR)/stubs

$(STUBS)/libpas500.so: stubs/pas500.c
	gcc -shared -fPIC -Wall -o $@ $<

test: $(STUBS)/libpas500.so
	LD_LIBRARY_PATH=$(STUBS) dotnet test tests/pas500app.Tests

run: $(STUBS)/libpas500.so
	dotnet build src/pas500app
	LD_LIBRARY_PATH=$(STUBS) mono src/pas500app/bin/Debug/net48/pas500app.exe

.PHONY: test run
